/*
 * Caches the player's mailbox and splits it into friend, battle-report and system lists for the
 * UI. It sends three kinds of requests through Notification objects and handles the replies
 * through handlers that OnLoad registers and OnRelease removes. A mailbox reply replaces every
 * cached list at once. A friend-action reply updates one cached mail in place, matched by Index. A
 * battle-report reply hands the battle string to BattleDataManager and switches to a war scene.
 * The UI reads the cache back through index lookup and 1-based paging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmailModule : BaseObject, IUpdate
{
		public List<EmailData> allEmailList;
		public List<EmailData> friendEmailList;
		public List<EmailData> battleEmailList;	
		public List<EmailData> systemEmailList;	
		/// <summary>
		/// Despite the name, this cap applies to each of the three category lists. allEmailList
		/// itself is never capped.
		/// </summary>
		public int FriendEmailTotal = 10;

		public EmailModule ()
		{
				AutoRegisterToModuleManager = true;
				allEmailList = new List<EmailData> ();
				friendEmailList = new List<EmailData> ();
				battleEmailList = new List<EmailData> ();
				systemEmailList = new List<EmailData> ();
		}

		#region 消息注册

		// 加载时自动向消息系统注册感兴趣的消息
		protected override void OnLoad ()
		{
				MessageController.Instance.AddNotification ("getMailBox", new ControllerHandler (ResponseGetMailBoxData));
				MessageController.Instance.AddNotification ("friendHandler", new ControllerHandler (ResponseFriendHandlerData));
				MessageController.Instance.AddNotification ("getBattleReportHandler", new ControllerHandler (ResponseGetBattleReport));
				base.OnLoad ();
		}

		// 卸载时自动从消息系统注销感兴趣的消息
		protected override void OnRelease ()
		{
				// New ControllerHandler instances are passed here. C# delegates built from the
				// same method and target compare equal.
				MessageController.Instance.RemoveNotification ("getMailBox", new ControllerHandler (ResponseGetMailBoxData));
				MessageController.Instance.RemoveNotification ("friendHandler", new ControllerHandler (ResponseFriendHandlerData));
				MessageController.Instance.RemoveNotification ("getBattleReportHandler", new ControllerHandler (ResponseGetBattleReport));
				base.OnRelease ();
		}
		#endregion

		#region IUpdate implementation
		public void OnUpdate (float ElapsedSeconds)
		{
			
		}

		public void OnFixedUpdate (float ElapsedSeconds)
		{
			
		}

		public void OnLateUpdate (float ElapsedSeconds)
		{
			
		}

		public EnumUpdateOrder Order {
			get {
				return EnumUpdateOrder.First ;
			}
		}
		#endregion

		/// <summary>
		/// Linear scan that returns the first mail with a matching Index, or null when none matches
		/// or the list is empty.
		/// </summary>
		public EmailData getEmailData (int index)
		{
				if (allEmailList != null && allEmailList.Count > 0) {
						foreach (EmailData email in allEmailList) {
								if (email.Index == index) {
										return email;
								}
						}
				}
				return null;
		}

		/// <summary>
		/// Scans from the end, so when Index values repeat, the last match is updated. Mail with an
		/// unknown Index is dropped rather than added.
		/// </summary>
		public void updateEmailData (EmailData emailData)
		{
				if (allEmailList != null && allEmailList.Count > 0) {
						for (int i = allEmailList.Count -1; i >= 0; i--) {		
								if(allEmailList[i].Index==emailData.Index){
									allEmailList[i].update(emailData);
									break;
								}
						}
				}
		}

		/// <summary>
		/// Pages are 1-based. With 25 mails and pageSize 10, page 2 gives 25 &gt; 20, which is
		/// true. Page 3 gives 25 &gt; 30, which is false.
		/// </summary>
		public bool hasNextPageForAllEmailList (int page, int pageSize)
		{
				if (allEmailList.Count > page * pageSize) {
						return true;
				} else {
						return false;
				}
		}

		/// <summary>
		/// With 25 mails, page 3 and size 10, firstIndex is 20. Because 20 + 10 &gt; 25, the size
		/// is cut to 5 and mails 20 to 24 are returned. Page 4 starts at 30 &gt;= 25 and returns
		/// null. GetRange gives a new list holding the same EmailData objects.
		/// </summary>
		public List<EmailData> getAllEmailList (int page,int pageSize)
		{
				int total = allEmailList.Count;
				int firstIndex = pageSize * (page - 1);
				if (firstIndex >= total) {
						return null;
				} else {
						if ((firstIndex + pageSize) > total) {
								pageSize = allEmailList.Count - firstIndex;
						}

						return allEmailList.GetRange (firstIndex, pageSize);
				}
		}

		#region 请求获取邮箱数据
		public void SendGetMailBoxMessage ()
		{
				Notification notify = new Notification ("getMailBox", this);
				notify["notification_connect_ui"] = true;
				notify.Send (true);
		}
		//获取邮箱列表
		private void ResponseGetMailBoxData (Notification notify)
		{
				Dictionary<string,object> dicData = notify.Content as Dictionary<string,object>;		
				// A non-zero code ends handling silently: the cache is untouched and no UI
				// notification is sent.
				int code = int.Parse (dicData["code"].ToString ());
				if (code == 0) {
						if (dicData.ContainsKey ("mailEntity")) {
								Dictionary<string,object> dicMail = dicData["mailEntity"] as Dictionary<string,object>;
								if (dicMail.ContainsKey ("mailList")) {
										// The lists are cleared only when mailList is present, so
										// the whole mailbox is rebuilt from this reply.
										allEmailList.Clear();
										friendEmailList.Clear();
										battleEmailList.Clear();
										systemEmailList.Clear();
										EmailData newData = null;
										List<object> mailList = dicMail ["mailList"] as List<object>;
										for (int i = 0; i < mailList.Count; i++) {
												Dictionary<string, object> dicMailData = mailList [i] as Dictionary<string, object>;
												newData = new  EmailData (dicMailData);
												allEmailList.Add (newData);
												// Each category keeps at most FriendEmailTotal (10) mails.
												// Mail of any other type goes only into allEmailList.
												if (newData.MailType == (int)EmailType.Friend) {
														if (friendEmailList.Count < FriendEmailTotal) {
																friendEmailList.Add (newData);
														}
												} else if (newData.MailType == (int)EmailType.FightReport) {
														if (battleEmailList.Count < FriendEmailTotal) {
																battleEmailList.Add (newData);
														}
												} else if (newData.MailType == 3) {
														if (systemEmailList.Count < FriendEmailTotal) {
																systemEmailList.Add (newData);
														}
												}

										}
								}
						}
						// This is sent for every code-0 reply, even one without mailEntity, so the
						// UI may open on the previous cache.
						MessageController.Instance.SendNotification ("ui_Open_Email_List", this);
				}
		}
		#endregion

		#region 好友处理
		// 请求
		public void SendFriendHandlerMessage (int index, int handlerType, string friendID)
		{
				Notification notify = new Notification ("friendHandler", this);
				notify ["notification_connect_ui"] = true;
				notify ["handlerType"] = handlerType;
				notify ["friendID"] = friendID;
				notify ["index"] = index;
				notify.Send (true);
		}		
		
		//响应
		private void ResponseFriendHandlerData (Notification notify)
		{
				// The reply carries the updated mail. It is merged into the cached entry with the
				// same Index. The UI refresh receives this new object, not the cached one.
				Dictionary<string,object> dicData = notify.Content as Dictionary<string,object>;		
				int code = int.Parse (dicData["code"].ToString ());
				if (code == 0) {
						if (dicData.ContainsKey ("mailInfo")) {
								Dictionary<string,object> dicMail = dicData["mailInfo"] as Dictionary<string,object>;
								EmailData newData = new  EmailData (dicMail);
								updateEmailData (newData);
								MessageController.Instance.SendNotification ("ui_Fresh_Email_Cell", this, newData);
						}
				}
		}
		#endregion

		#region 获取详细的战报
		/// 获取玩家战斗详细记录
		
		//参数：
		
		//	LongreportID
		//返回数据
		//	Mapbattlestring
		public void SendGetBattleReport (long reportID)
		{
				Notification notify = new Notification ("getBattleReportHandler", this);
				notify ["reportID"] = reportID;
				notify.Send (true);
		}
		private void ResponseGetBattleReport (Notification notify)
		{
				Dictionary<string,object> dicData = notify.Content as Dictionary<string,object>;	
				if (dicData.ContainsKey ("battleString")) {
					GameDebug.Log("收到了战斗信息");
						BattleDataManager manager = ModuleManager.Instance.GetModule<BattleDataManager> ();
						String bs = dicData["battleString"].ToString();
						// A failed version check shows the same tip text as a reply without
						// battleString.
						if(manager.CheckBattleDataVersion(bs)){
							// The string must end in "$" plus a win flag. For "abc$1", lastIndex
							// is 3, isWin becomes "1" and bs becomes "abc".
							int lastIndex = bs.LastIndexOf ("$");
							string isWin = bs.Substring(lastIndex+1,bs.Length-(lastIndex+1));
							bs = bs.Substring(0, lastIndex);
				
							
							// The battle data, type and result are stored on the manager before
							// ChangeScene runs.
							manager.LastBattleData = bs;
							manager.LastBattleType = EnumBattleType.PVP_REPORT;
							// A flag of 1 means a win. Any other integer means a loss.
							manager.LastBattleIsWin = int.Parse (isWin) == 1;
						
							
							//先根据战斗数据的mapid调整场景
							int sceneId = manager.GetBattleDataSceneID(bs);
							
							// Map ids not listed here fall back to FABAO_WAR.
							switch (sceneId) {
							case EnumMap.FABAO:
								Game.Instance.ChangeScene (EnumMap.FABAO_WAR);

								break;
							case EnumMap.BINGQI:
								Game.Instance.ChangeScene (EnumMap.BINGQI_WAR);
								break;
							case EnumMap.DAODIAN:
								Game.Instance.ChangeScene (EnumMap.DEIDAO_WAR);
								break;
							default:
								//默认换为发包场景战斗
								Game.Instance.ChangeScene (EnumMap.FABAO_WAR);
								break;
							}
							
						}else{
							UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30224));
						}
				}else{
						UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30224));
				}
		}
		#endregion
		
		/// <summary>
		/// Wraps the text in a green colour tag and its closing [-] tag.
		/// </summary>
		public string GetStringColor(string str)
		{return "[00ff00]"+str+"[-]";}
}
