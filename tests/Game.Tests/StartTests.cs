/*
 * Checks that the shared started game, after logging out, sits ready in a ready login scene with
 * the login module loaded, and that prototype tables answer lookups by id and by table. A missing
 * id gives null.
 */
using Xunit;

[Collection("Game")]
public class StartTests
{
	private readonly StartedGame game;

	public StartTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void GameLoadReachesReadyAndOpensTheLoginScene()
	{
		// Where other tests left the game, logging out comes back to the same login scene.
		Play.LogOut(game);
		Assert.Equal(EnumObjectState.Ready, Game.Instance.State);
		Assert.Equal(2, Game.Instance.ChangeSceneId);
		Assert.IsType<LoginScene>(Game.Instance.CurrentScene);
		Assert.Equal(EnumObjectState.Ready, Game.Instance.CurrentScene.State);
		Assert.NotNull(ModuleManager.Instance.GetModule<LoginModule>());
		Assert.Equal("1000726", LanguageManager.Instance.GetText(1000726));
	}

	[Fact]
	public void TablesAnswerByIdAndByTable()
	{
		DungeonPrototype dungeon = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(10109998);
		Assert.NotNull(dungeon);
		Assert.Equal(10109998, dungeon.PrototypeId);
		// The dungeon table is fetched by scene type and keyed by prototype id, so the same row
		// must appear there.
		Assert.Contains(10109998, PrototypeManager.Instance.GetPrototypeTable<DungeonPrototype>(SceneType.Dungeon).Keys);
		Assert.NotEmpty(PrototypeManager.Instance.GetPrototypeTable<AchievementPrototype>());
		// An absent id answers null instead of throwing.
		Assert.Null(PrototypeManager.Instance.GetPrototype<DungeonPrototype>(10109997));
	}
}
