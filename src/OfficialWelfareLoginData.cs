/*
 * Holds the cumulative login day count and the ids of login rewards already claimed, read by
 * GetOfficialWelfareLoginData from a parsed server dictionary, which uses defaults for missing
 * keys before calling the constructor.
 */
using System.Collections.Generic;

//登陆礼包数据
public class OfficialWelfareLoginData {

	public OfficialWelfareLoginData(int loginNum, List<int> list)
	{
		this.LoginNum = loginNum;
		// A null list leaves the empty list from the field initializer in place, so RewardList
		// starts out non-null.
		if (list != null) {
			this.RewardList = list;
		}
	}

	/// <summary>
	/// 累计登陆天数
	/// </summary>
	public int LoginNum {get;private set;}

	/// <summary>
	/// 已领取的奖励编号(LoginRewardPrototype)
	/// </summary>
	public List<int> RewardList = new List<int>();

	/// <summary>
	/// "loginNum" defaults to 0 and "rewardList" to empty.
	/// </summary>
	public static OfficialWelfareLoginData GetOfficialWelfareLoginData(Dictionary<string, object> dicData)
	{
		int loginNum = 0;
		if (dicData.ContainsKey("loginNum")) {
			loginNum = int.Parse(dicData["loginNum"].ToString());
		}

		List<int> list = new List<int>();
		if (dicData.ContainsKey("rewardList")) {
			List<object> itemData = dicData["rewardList"] as List<object>;
			foreach (object item in itemData) {
				// Each item goes through its string form, so a boxed number and a numeric string
				// both parse.
				list.Add(int.Parse(item.ToString()));
			}
		}

		return new OfficialWelfareLoginData(loginNum, list);
	}

	public override string ToString ()
	{
		// Prints how many rewards were claimed, not their ids.
		return string.Format ("[OfficialWelfareLoginData: LoginNum={0}, RewardList={1}]", LoginNum, RewardList.Count);
	}
}
