/*
 * Holds the fields of one payment order, filled from a server dictionary or copied from another
 * OrderInfo through the two setData overloads.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrderInfo
{
	public OrderInfo()
	{
		
	}
	
	public OrderInfo(Dictionary<string,object> dicData)
	{
		setData(dicData);
	}
	
	public string OrderID{get;set;}
	public string Parse{get;set;}
	public int PayMoney{get;set;}
	public int State{get;set;}
	public int Type{get;set;}
	public bool FirstPay{get;set;}
	
	public void setData(Dictionary<string,object> dicData)
	{
		// Each key is applied only when present, so calling setData again updates only the fields
		// the new dictionary carries and keeps the rest.
		if(dicData.ContainsKey("orderID"))
		{
			this.OrderID = dicData["orderID"].ToString();
		}
		
		if(dicData.ContainsKey("parse"))
		{
			this.Parse = dicData["parse"].ToString();
		}
		
		if(dicData.ContainsKey("payMoney"))
		{
			this.PayMoney = int.Parse(dicData["payMoney"].ToString());
		}
		
		if(dicData.ContainsKey("state"))
		{
			this.State = int.Parse(dicData["state"].ToString());
		}
		
		if(dicData.ContainsKey("type"))
		{
			this.Type = int.Parse(dicData["type"].ToString());
		}

		if(dicData.ContainsKey("firstPay"))
		{
            // Only the value 1 sets FirstPay to true; 0, 2 or any other number sets it to false.
            int firstPay = int.Parse(dicData["firstPay"].ToString());
            this.FirstPay = firstPay == 1;
		}
	}
	
	/// <summary>
	/// Copies only Parse, PayMoney, State and Type, so OrderID and FirstPay keep their current
	/// values.
	/// </summary>
	public void setData(OrderInfo orderInfo)
	{
		this.Parse = orderInfo.Parse;
		this.PayMoney = orderInfo.PayMoney;
		this.State = orderInfo.State;
		this.Type = orderInfo.Type;
	}
}
