using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The account flow against the running server stand-in, driven through LoginModule the way
/// LoginUI, ServerListUICell and CreateMajorUI drive it.
/// </summary>
[Collection("Game")]
public class AccountFlowTests
{
	private readonly StartedGame game;

	public AccountFlowTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void NewAccountRegistersChoosesAServerCreatesTheCharacterAndPlays()
	{
		Play.LogOut(game);
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		// The "N" format is 32 hex digits without hyphens; the first eight make names such as
		// "flow3f2a9c1b".
		string account = "flow" + Guid.NewGuid().ToString("N").Substring(0, 8);

		// Register (LoginUIRegister): the client logs in at once and fetches the server list.
		using Heard listed = Heard.Listen("login_ServerList_Ok");
		loginModule.SendRegisterUserMessage(account, "pass123", string.Empty);
		Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		Assert.True(LoginData.Instance.IsUserLoginSuccess);
		Assert.Equal(account, LoginData.Instance.GetAccountName());
		List<ServerInfo> servers = LoginData.Instance.GetAllServerList();
		Assert.NotEmpty(servers);

		// Choose the oldest server (ServerListUICell), then enter the game (LoginUI.GoToGame).
		ServerInfo chosen = servers[servers.Count - 1];
		// The selection is stored before the notification is raised, so whatever handles it reads
		// the chosen id.
		LoginData.Instance.currSelectServerId = chosen.ServerId;
		MessageController.Instance.SendNotification("login_ServerList_Ok", this, null, false);
		loginModule.SendGetPlayerStatusMessage();
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is CreateMajorScene, 600));
		Assert.Equal(1, LoginData.Instance.NewPlayer);
		// The id joins server and source ids with a hyphen, so server 3 and source id 1001 give
		// "3-1001".
		Assert.Equal(chosen.ServerId + "-" + LoginData.Instance.SrcPlayerID, LoginData.Instance.PlayerID);

		// Create the character (CreateMajorUI): a random female name, then PlayerInfoInit and the data load.
		using Heard named = Heard.Listen("SendNickNameMessageComplete");
		LoginData.Instance.SendNickNameMessage();
		Assert.True(game.RunUntil(() => named.Count > 0, 600));
		string nickName = LoginData.Instance.GetRandomName(1);
		Assert.NotEqual(string.Empty, nickName);
		using Heard created = Heard.Listen("PlayerInfoInit", notify => loginModule.SendAllModulesDataMsg(false));
		Notification create = new Notification("PlayerInfoInit", this, null);
		create["notification_connect_ui"] = true;
		create["sex"] = 1;
		create["nickName"] = nickName;
		create["platform"] = Utilities.GetPlatformType();
		create.Send(true, true, null);
		// The notice (getNotice) is the last request of LoginModule's data load (heard from now on: an earlier test may
		// have loaded another player's notices).
		using Heard noticed = Heard.Listen("getNotice");
		// This wait has a higher limit than the single-answer waits, since it covers the creation
		// and the whole data load.
		Assert.True(game.RunUntil(() => created.Count > 0 && noticed.Count > 0, 1200));

		PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
		Assert.Equal(nickName, PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName));
		Assert.Equal("1", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerSex));
		Assert.Equal(GameServerStandIn.GameState.StartVitatly, playerModule.Vitatly);
		Assert.Equal(GameServerStandIn.GameState.StartEnergy, playerModule.Energy);
		// Login moves the key off "0", the value the logout at the end puts back.
		Assert.NotEqual("0", LoginData.Instance.UniqueKey);

		// The heartbeat (chat channel 5 poll) brings the player status back into PlayerModule.
		using Heard beat = Heard.Listen("playerStatusInvite");
		// This wait has the longest limit, since it lasts until the periodic poll answers.
		Assert.True(game.RunUntil(() => beat.Count > 0, 3000));

		// Log out from the scene the new player was sent to, back to the login scene.
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene != null && Game.Instance.CurrentScene.State == EnumObjectState.Ready, 600));
		Game.Instance.Logout(true);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene, 600));
		Assert.False(LoginData.Instance.IsUserLoginSuccess);
		Assert.Equal("0", LoginData.Instance.UniqueKey);
	}

	[Fact]
	public void WrongPasswordIsRefused()
	{
		Play.LogOut(game);
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		string account = "refused" + Guid.NewGuid().ToString("N").Substring(0, 8);
		// The account is put straight into the server's state, so no registration answer can
		// disturb the listeners below.
		game.Server.State.AddAccount(account, "right1", null);
		// The flag is cleared first so the final assertion cannot pass on a login left by an
		// earlier test.
		LoginData.Instance.IsUserLoginSuccess = false;

		using Heard error = Heard.Listen(MessageControllerString.notification_message_error);
		using Heard loggedIn = Heard.Listen(MessageControllerString.UserLogin);
		loginModule.SendUserLoginMessage(account, "wrong1");
		Assert.True(game.RunUntil(() => error.Count > 0, 600));

		Dictionary<string, object> answer = error.Last.Content as Dictionary<string, object>;
		// Both sides go through ToString, so the check holds whatever numeric type the answer's
		// value carries.
		Assert.Equal(GameServerStandIn.AccountHandlers.ErrorWrongPassword.ToString(), answer["error"].ToString());
		// A refused login must raise no UserLogin notice.
		Assert.Equal(0, loggedIn.Count);
		Assert.False(LoginData.Instance.IsUserLoginSuccess);
	}

	[Fact]
	public void SignedCompressedRequestIsAnsweredAndAWrongSignatureIsRefused()
	{
		Play.LogOut(game);
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		string signed = "signed" + Guid.NewGuid().ToString("N").Substring(0, 8);
		string forged = "forged" + Guid.NewGuid().ToString("N").Substring(0, 8);
		string secret = MessageController.secret;
		// Requests are signed from here on; the original secret, saved above, is needed for the
		// restore.
		MessageController.encrypt = 1;
		try
		{
			using Heard registered = Heard.Listen(MessageControllerString.registerUser);
			loginModule.SendRegisterUserMessage(signed, "pass123", string.Empty);
			Assert.True(game.RunUntil(() => registered.Count > 0, 600));
			Assert.NotNull(game.Server.State.FindAccount(signed));

			// The client now signs with a key the server does not share, so the next registration
			// must fail and leave no account.
			MessageController.secret = "not the secret";
			using Heard error = Heard.Listen(MessageControllerString.notification_message_error);
			loginModule.SendRegisterUserMessage(forged, "pass123", string.Empty);
			Assert.True(game.RunUntil(() => error.Count > 0, 600));
			Dictionary<string, object> answer = error.Last.Content as Dictionary<string, object>;
			Assert.Equal(GameServerStandIn.AccountHandlers.ErrorBadSignature.ToString(), answer["error"].ToString());
			Assert.Null(game.Server.State.FindAccount(forged));
		}
		finally
		{
			// These settings are static, so they are put back even on failure to keep other tests
			// in the collection unsigned.
			MessageController.encrypt = 0;
			MessageController.secret = secret;
		}
	}
}
