using System;
using Synovik.Core.Props.Enemies;

namespace Synovik.Core.World
{
	/// <summary>
	/// A name the chunks may give in place of a prefab, with the prefab it stands for.
	/// </summary>
	[Serializable]
	public class EnemyHashEntry
	{
		public string EnemyName;
		public Enemy EnemyPrefab;
	}
}
