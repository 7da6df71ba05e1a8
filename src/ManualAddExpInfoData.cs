/*
 * Holds one manual experience-gain result, read once from a server dictionary; every value is
 * fixed after construction.
 */
using System.Collections.Generic;

public class ManualAddExpInfoData
{
	public ManualAddExpInfoData(int level, bool crit, int exp, float rate, int templateId)
	{
		this.Level = level;
		this.IsCrit = crit;
		this.Exp = exp;
		this.Rate = rate;
		this.TemplateId = templateId;
	}
	
	public int Level{get; private set;}
	public bool IsCrit{get; private set;}
	public int Exp{get; private set;}
	public float Rate{get; private set;}
	public int TemplateId{get; private set;}

	/// <summary>
	/// Reads the keys level, crit, exp, rate and templateID through ToString and Parse. A missing
	/// key throws KeyNotFoundException, and text that does not parse throws FormatException. Rate
	/// is parsed as a double and then narrowed to float.
	/// </summary>
	public static ManualAddExpInfoData GetManualAddExpInfoData(Dictionary<string, object> dicData)
	{
		int level = int.Parse(dicData["level"].ToString());
		bool crit = bool.Parse(dicData["crit"].ToString());
		int exp = int.Parse(dicData["exp"].ToString());
		float rate = (float)(double.Parse(dicData["rate"].ToString())); 
		int templateId = int.Parse(dicData["templateID"].ToString());
		
		ManualAddExpInfoData info = new ManualAddExpInfoData(level, crit, exp, rate, templateId);
		return info;
	}
}
