/*
 * Holds one month's sign-in state: the month, the days signed in, the claims made, the claims
 * allowed, and the ids of the month rewards already claimed. GetOfficialWelfareMonthData reads
 * each value from a parsed server dictionary, uses 0 or an empty list when a key is absent, and
 * hands them all to the constructor.
 */
using System.Collections.Generic;

//月签到礼包数据
public class OfficialWelfareMonthData {

	public OfficialWelfareMonthData(int month, int loginNum, int currentMonthRewardNum, int currentMothTotalNum, List<int> list)
	{
		this.Month = month;
		this.LoginNum = loginNum;
		this.CurrentMonthRewardNum = currentMonthRewardNum;
		this.CurrentMothTotalNum = currentMothTotalNum;
		if (list != null) {
			this.RewardList = list;
		}
	}

	/// <summary>
	/// 当前月份
	/// </summary>
	public int Month {get;private set;}

	/// <summary>
	/// 本月签到天数
	/// </summary>
	public int LoginNum {get;private set;}

	/// <summary>
	/// 本月已领取的次数
	/// </summary>
	public int CurrentMonthRewardNum {get;private set;}

	/// <summary>
	/// 本月可领取的次数
	/// </summary>
	public int CurrentMothTotalNum {get;private set;}

	/// <summary>
	/// 已领取的奖励编号(MonthRewardPrototype)
	/// </summary>
	public List<int> RewardList = new List<int>();

	/// <summary>
	/// Every key is optional: the numbers default to 0 and "rewardList" to empty.
	/// </summary>
	public static OfficialWelfareMonthData GetOfficialWelfareMonthData(Dictionary<string, object> dicData)
	{
		int month = 0;
		if (dicData.ContainsKey("month")) {
			month = int.Parse(dicData["month"].ToString());
		}
		int loginNum = 0;
		if (dicData.ContainsKey("loginNum")) {
			loginNum = int.Parse(dicData["loginNum"].ToString());
		}
		int rewardNum = 0;
		if (dicData.ContainsKey("currentMonthRewardNum")) {
			rewardNum = int.Parse(dicData["currentMonthRewardNum"].ToString());
		}
		int totalNum = 0;
		// The key read here, "currentMonthTotalNum", fills the constructor's currentMothTotalNum
		// parameter, so renaming either side must keep this pairing.
		if (dicData.ContainsKey("currentMonthTotalNum")) {
			totalNum = int.Parse(dicData["currentMonthTotalNum"].ToString());
		}

		List<int> list = new List<int>();
		if (dicData.ContainsKey("rewardList")) {
			List<object> itemData = dicData["rewardList"] as List<object>;
			foreach (object item in itemData) {
				// Each item goes through its string form, so a boxed number and a numeric string
				// both parse, and non-numeric text makes int.Parse throw.
				list.Add(int.Parse(item.ToString()));
			}
		}

		// The arguments follow the constructor's order: month, days signed in, claims made, claims
		// allowed, list.
		return new OfficialWelfareMonthData(month, loginNum, rewardNum, totalNum, list);
	}

	public override string ToString ()
	{
		// RewardList is left out of the printed text.
		return string.Format ("[OfficialWelfareMonthData: Month={0}, LoginNum={1}, CurrentMonthRewardNum={2}, CurrentMothTotalNum={3}]", Month, LoginNum, CurrentMonthRewardNum, CurrentMothTotalNum);
	}
}
