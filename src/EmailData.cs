/*
 * Holds one mailbox entry and fills it from a server reply dictionary whose values are parsed from
 * their ToString text. It can also copy the changeable fields from a newer copy of the same mail.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmailData {
	public long CreateTime;
	public int Index;
	public int MailType;
	public string Message;
	public int Sex;
	public string Name;
	public string SendPlayerID;
	public int Status;
	public string Title;
	//战斗id
	public long ReportID;

	public EmailData ()
	{
	}

	public EmailData (Dictionary<string, object> dicData)
	{
		setData(dicData);
	}
	
	/// <summary>
	/// The keys index, mailType, createTime and status are required: a missing one throws, and a
	/// value that is not numeric text fails to parse. Optional keys that are absent leave the field
	/// at its old value. On a fresh object that is null or 0.
	/// </summary>
	public void setData (Dictionary<string, object> dicData)
	{
		if (dicData.ContainsKey("title")){
			Title = dicData["title"].ToString();
		}
		
		if (dicData.ContainsKey("sendPlayerID")){
			SendPlayerID = dicData["sendPlayerID"].ToString();
		}
		if (dicData.ContainsKey("name")){
			Name = dicData["name"].ToString();
		}
		if (dicData.ContainsKey("sex")){
			Sex = int.Parse(dicData["sex"].ToString());
		}
		Index = int.Parse(dicData["index"].ToString());
		MailType  = int.Parse(dicData["mailType"].ToString());
		CreateTime  = long.Parse(dicData["createTime"].ToString());
		if (dicData.ContainsKey("message")){
			Message  = dicData["message"].ToString();
		}
		Status  = int.Parse(dicData["status"].ToString());
		if(dicData.ContainsKey("reportID")){
			ReportID = long.Parse(dicData["reportID"].ToString());
		}
	}

	/// <summary>
	/// Index is not copied because it is the key that EmailModule.updateEmailData matches on. Title
	/// and Sex also keep their current values.
	/// </summary>
	public void update(EmailData newData)
	{
		CreateTime  = newData.CreateTime;
		MailType  = newData.MailType;
		Message  = newData.Message;
		Name = newData.Name;
		Status = newData.Status;
		SendPlayerID = newData.SendPlayerID;
		ReportID = newData.ReportID;
	}

}
