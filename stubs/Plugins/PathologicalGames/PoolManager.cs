// Stand-in for PathologicalGames' PoolManager (PoolManager plug-in): the static entry to every SpawnPool by name.
namespace PathologicalGames
{
	public static class PoolManager
	{
		/// <summary>
		/// All pools by name; Pools.Create makes one.
		/// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}
}
