using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lollipop item that destroys its target block and produces one result per projectile group. It
/// is configured by two strings of comma-separated numbers plus a projectile type and an explode
/// type, and the constructor turns the two types into factories once. ProjectileCounter decides how
/// many projectiles each color gets, and the explosion table maps an item level to an explosion
/// level.
/// </summary>
public class WrappedFishLollipop : UseLollipop {
	public enum ExplodeType {
		Normal = 0,
		Blackhole = 1,
		HorizontalBeam,		// リボンちゃん用
		VerticalBeam,		// リボンちゃん用
		CrossBeam,		// リボンちゃん用
		Bomb,		// バブリー用
		DoubleBomb,		// シュガリー（着底爆弾→横線消し）用
		BeeBomb,	// バジレッタ用
		BlueBirdIs,		// 爆弾4兄弟
	}
	public enum ProjectileType {
		Bee = 0,	// 通常のミツバチ
		BlueBird,	// 青い鳥（金玉）
		RedBird,	// 赤い鳥（銀玉）
		Butterfly,	// スパルタン用
		BlueBirdIs, // 爆弾4兄弟
		BeeBomb,	// バジレッタ用
	}
	private delegate ProjectileSpawner GetSpawner(int color);
	private delegate FireProjectile.ExplodeOperation CreateExplodeOp(Tile.Owner itemOwner, int level, int color);
	private GetSpawner getSpawner;
	private CreateExplodeOp getExplode;

	private readonly ProjectileCounter projectileCounter;
	private readonly IList<int> explosionLevelTable;

	public WrappedFishLollipop (LollipopItemLevel itemLevels,
		string numProjectiles,
		string explosionLevels,
		ProjectileType projectileType,
		ExplodeType explodeType
	) : base(itemLevels) {
		// ExplodeType.BlueBirdIs has no case in ExplodeOp.Get, so getExplode is null for that type
		// and Fire passes a null explode operation.
		getSpawner = Projectile.Get(projectileType);
		getExplode = ExplodeOp.Get(explodeType);

		projectileCounter = new ProjectileCounter(numProjectiles, this.itemLevels);
		explosionLevelTable = ParseExplosionLevelTable(explosionLevels);
	}
	private static IList<int> ParseExplosionLevelTable(string explosionLevels) {
		if (string.IsNullOrEmpty(explosionLevels)) { return null; }

		string[] strTable = explosionLevels.Split(',');
		// "1,2,3" becomes [1,2,3]. int.Parse uses the current culture and throws on any
		// non-integer entry, including an empty one from a trailing comma.
		return Array.ConvertAll(strTable, int.Parse);
	}

	/// <summary>
	/// Runs lazily, so the target is destroyed only once Apply starts enumerating, after Apply has
	/// already read the target's color. Each group from ProjectileCounter then yields one value
	/// from Fire.
	/// </summary>
	protected override IEnumerable<EraseOperation> GetLollipopEffects(Tile.Owner tileOwner, BoardController board, int targetColor, int applyLevel) {
		// 対象を削除
		board.DestroyBlock(tileOwner, this.target, DamageType.Normal, 0f);

		// 投げる個数・色を決定
		IEnumerable<ProjectileCounter.Params> projectiles = projectileCounter.Get(targetColor, applyLevel);

		// プロジェクタイルを放つ
		foreach (ProjectileCounter.Params projectile in projectiles) {
			yield return Fire(projectile.color, projectile.level, projectile.amount, tileOwner);
		}
	}
	private FireProjectile Fire(int targetColor, int applyLevel, int numProjectile, Tile.Owner tileOwner) {
		// ProjectileSpawner
		ProjectileSpawner projectile = getSpawner(targetColor);

		// ExplodeOperation
		int explosionLevel = GetExplosionLevel(applyLevel);
		FireProjectile.ExplodeOperation explodeOp = getExplode != null ? getExplode(tileOwner, explosionLevel, targetColor) : null;

		return null;
	}
	private int GetExplosionLevel(int applyLevel) {
		// テーブルなし → 1固定
		if (explosionLevelTable == null) { return 1; }

		// テーブルあり、かつ指定が範囲外
		int lv = applyLevel - 1;
		// applyLevel counts from 1: with table "1,2,4", level 3 reads index 2 and gives 4, while
		// level 5 falls outside the table and gives 1.
		if (explosionLevelTable.IsOutOfIndex(lv)) { return 1; }

		return explosionLevelTable[lv];
	}

	private static class Projectile {
		public static GetSpawner Get(ProjectileType type) {
			// Only the two bee spawners use the color. Birds and the butterfly ignore it, and any
			// unlisted value falls back to a normal bee.
			switch (type) {
			case ProjectileType.BlueBird:
				return color => BirdSpawner.NewBlueBird();
			case ProjectileType.RedBird:
				return color => BirdSpawner.NewRedBird();
			case ProjectileType.Butterfly:
				return color => new ButterflySpawner();
			case ProjectileType.BlueBirdIs:
				return color => BirdSpawner.NewBlueBirdIs();
			case ProjectileType.BeeBomb:
				return color => new BeeSpawner(color, Block.Type.WRAPPED);
			case ProjectileType.Bee:
			default:
				return color => new BeeSpawner(color, Block.Type.NORMAL);
			}
		}
	}

	private struct ProjectileCounter {
		private readonly IList<Params> projectiles;

		public ProjectileCounter(string numProjectiles, LollipopItemLevel itemLevels) {
			float[] table = Parse(numProjectiles);
			// With no numbers given, projectiles stays null and Get falls back to one projectile
			// of the target color.
			if (table.IsNullOrEmpty()) {
				projectiles = null;
				return;
			}

			// デフォルトの個数
			float defaultNumberForEachColors = CalculateDefaultNumberOfProjectile(table);

			// 余りを最高レベルの色に加える
			int numberForExtra = CalculateNumberForExtra(itemLevels, defaultNumberForEachColors, table);
			// Example with table "2,3,5" and levels red 1, blue 3, green 2. The base is 2 and the
			// extra is floor(0+3+1) = 4, so blue, the highest level, gets 6 while red and green
			// get 2 each.
			int biggestLevelColor = FindBiggestLevelColor(itemLevels);

			// 各色ごとの個数を計算
			projectiles = new List<Params>(itemLevels.Count + 1);
			foreach (LollipopItemLevel.Level itemLevel in itemLevels) {
				// A fractional base is floored per color, so 2.5 gives 2, while the extra sum is
				// floored only once.
				int num = Mathf.FloorToInt(defaultNumberForEachColors);
				if (itemLevel.color == biggestLevelColor) {
					num += numberForExtra;
				}
				Params param = new Params(itemLevel.color, itemLevel.value, num);
				projectiles.Add(param);
			}
		}
		private static float[] Parse(string extraParams) {
			if (string.IsNullOrEmpty(extraParams)) { return null; }

			string[] strTable = extraParams.Split(',');
			// Parsing uses the invariant culture, so "1.5" reads as one and a half in every
			// locale.
			return Array.ConvertAll(strTable, s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
		}
		private static float CalculateDefaultNumberOfProjectile(IList<float> table) {
			return table[0];
		}
		private static int CalculateNumberForExtra(LollipopItemLevel itemLevels, float defaultNumberForeachColors, IList<float> table) {
			float num = 0;
			foreach (LollipopItemLevel.Level itemLevel in itemLevels) {
				int idx = itemLevel.value - 1;
				// Level values index the table from 1, so a value of 0, or one above the table
				// length, throws.
				num += table[idx] - defaultNumberForeachColors;
			}
			return Mathf.FloorToInt(num);
		}
		// 一番レベルの高い色を求める
		private static int FindBiggestLevelColor(LollipopItemLevel itemLevels) {
			var biggest = new LollipopItemLevel.Level(0, -1);
			foreach (LollipopItemLevel.Level itemLevel in itemLevels) {
				// On a tie the earlier color is kept, since only a strictly higher value replaces
				// it.
				if (itemLevel.value <= biggest.value) { continue; }
				biggest = itemLevel;
			}
			return biggest.color;
		}

		/// <summary>
		/// With a table, the precomputed groups are returned and both arguments are ignored.
		/// </summary>
		public IEnumerable<Params> Get(int targetColor, int applyLevel) {
			if (projectiles == null) {
				Params param = new Params(targetColor, applyLevel, 1);
				return new Params[] { param };
			}

			return projectiles;
		}

		public struct Params {
			public readonly int color;
			public readonly int level;
			public readonly int amount;

			public Params(int color, int level, int amount) {
				this.color = color;
				this.level = level;
				this.amount = amount;
			}
		}
	}

	private static class ExplodeOp {
		public static CreateExplodeOp Get(ExplodeType type) {
			switch (type) {
			case ExplodeType.Normal:
				return Normal(false);
			case ExplodeType.Blackhole:
				return Normal(true);
			case ExplodeType.HorizontalBeam:
				return Beam(DeleteLines.Direction.Horizontal);
			case ExplodeType.VerticalBeam:
				return Beam(DeleteLines.Direction.Vertical);
			case ExplodeType.CrossBeam:
				return Beam(DeleteLines.Direction.Both);
			case ExplodeType.Bomb:
				return Bomb(false);
			case ExplodeType.DoubleBomb:
				return Bomb(true);
			case ExplodeType.BeeBomb:
				return BeeBomb();
			default:
				return null;
			}
		}

		// 爆発アクションの作成
		private static CreateExplodeOp Normal(bool isBlackhole) {
			// Works in two stages: the outer call binds owner, level and color, and the returned
			// action later receives a position and time. Normal ignores level and color.
			return (Tile.Owner itemOwner, int level, int color) => {
				return (BoardCoordinate position, ScheduledTime explodeTime) => {
					return new DeleteBlocks(itemOwner, isBlackhole, explodeTime, position);
				};
			};
		}
		private static CreateExplodeOp Beam(DeleteLines.Direction direction) {
			return (Tile.Owner itemOwner, int level, int color) => {
				return (BoardCoordinate position, ScheduledTime explodeTime) => {
					return DeleteLines.ByLollipopItem(itemOwner, direction, position, explodeTime, level);
				};
			};
		}
		private static CreateExplodeOp Bomb(bool isDoubleBomb) {
			return (Tile.Owner itemOwner, int level, int color) => {
				// Single or double is decided when the outer call runs, and only the double bomb
				// uses the color.
				if (isDoubleBomb) {
					return (BoardCoordinate position, ScheduledTime explodeTime) => {
						return DeleteAround.ByDoubleBombItem(itemOwner, position, color, level, explodeTime);
					};
				}
				return (BoardCoordinate position, ScheduledTime explodeTime) => {
					return DeleteAround.BySingleBombItem(itemOwner, position, level, explodeTime);
				};
			};
		}
		private static CreateExplodeOp BeeBomb() {
			return (Tile.Owner itemOwner, int level, int color) => {
				return (BoardCoordinate position, ScheduledTime explodeTime) => {
					return DeleteAround.ByBeeBombItem(itemOwner, position, level, explodeTime);
				};
			};
		}
	}
}
