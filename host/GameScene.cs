// The host's GameScene and PracticeScene (see Scenes.cs), and the board for show and swipe.
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Both duel scenes come from one builder that differs only in its manager type, so a
		/// scene's name picks whether GamePlayManager or PracticePlayManager runs the duel.
		/// </summary>
		static void RegisterGame()
		{
			EngineHost.RegisterScene("GameScene", Game<GamePlayManager>);
			EngineHost.RegisterScene("PracticeScene", Game<PracticePlayManager>);
		}

		/// <summary>A duel scene: the manager T with the board at the world origin, the inputs and the in-game interface.</summary>
		static void Game<T>() where T : MonoBehaviour
		{
			// The "MainCamera" tag is the one Unity's Camera.main looks for.
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			var b = UiRoot();
			var board = b.Make<Board>("Board");
			// Swipe and ShowBoard read this 9 by 9 size through board.width and board.height, so
			// columns and rows both run 0 to 8.
			board.width = board.height = 9;
			board.blockTemplate = "Templates/Block";
			var tiles = b.Make<TileContainer>("Tiles", board);
			tiles.tileTemplate = "Templates/Tile";
			tiles.rendererTemplate = "Templates/TileRenderer";
			tiles.effectTemplate = "Templates/TileEffect";
			// ShowBoard reaches every cell through board.tiles and prints nothing until this
			// container has a child named "Tiles".
			board.tiles = tiles;
			var gui = b.Make<InGameGUIManager>("InGameGUIManager");
			var activeItem = b.Make<ActiveItemPopup>("ActiveItemPopup", gui);
			var usedCard = Child<UILabel>("UsedCard", activeItem);
			var cardSprite = activeItem.GetComponent<CardItemSprite>();
			// All three presenters need an instance, but only the type gets a listener, so a type
			// of 3 sets the UsedCard label to "card 3".
			cardSprite.presentType = new PresentIntValue();
			cardSprite.presentGrade = new PresentIntValue();
			cardSprite.presentLevel = new PresentIntValue();
			cardSprite.presentType.AddListener(type => usedCard.text = "card " + type);
			var turns = Child<UILabel>("TurnsLeft", gui);
			var timesUp = Child<UILabel>("TimesUp", gui);
			b.Make<ScoreBoard>("ScoreBoard", gui);
			b.Make<CurrentPlayer>("CurrentPlayer", gui);
			b.Make<TimeLimitGauge>("TimeLimit", gui);
			var my = b.Make<InGameInventory>("MyItems", gui);
			// The flag marks this inventory as the player's own; the opponent's inventory made for
			// AIInput keeps the default.
			my.isLocalPlayer = true;
			var ai = b.Make<AIInput>("AIInput");
			ai.aiInventory = b.Make<InGameInventory>("OpponentItems", gui);
			b.Make<EffectManager>("EffectManager");
			var input = b.Make<TouchInput>("TouchInput");
			// True only in PracticeScene, since T is the only thing that differs between the two
			// scenes.
			input.isPractice = typeof(T) == typeof(PracticePlayManager);
			b.Make<SaveReplayButton>("SaveReplayButton", gui);
			Rewards(b, gui);   // ResultPopup.rewardPopup, opened by OpenChestEvent
			// FindObjectOfType returns null when no AdsManager exists, and SetParent(null) then
			// lifts the new one out of the interface root to the top of the scene.
			if (Object.FindObjectOfType<AdsManager>() == null)   // kept from an earlier scene when one was made there
				b.Make<AdsManager>("AdsManager").transform.SetParent(null);
			// The object is named after the type, "GamePlayManager" or "PracticePlayManager".
			var manager = b.Make<T>(typeof(T).Name);
			// The two managers are separate types, so each branch sets its own board and input
			// fields; only practice also gets a surrender button.
			if (manager is GamePlayManager game)
			{
				game.board = board;
				game.localInput = input;
				game.aiInput = ai;
			}
			else if (manager is PracticePlayManager practice)
			{
				practice.board = board;
				practice.localInput = input;
				practice.aiInput = ai;
				Btn("PracticePlayManager.Surrender", practice.Surrender, b.rootObject.transform);
			}
			b.Finish();
			// what the scene's animations and labels do with the interface's events
			activeItem.playAnim.AddListener(() => activeItem.Invoke("OnAnimFinished", 1f));
			// The popup stays hidden until an item is played.
			activeItem.gameObject.SetActive(false);
			// Passing true also searches inactive children, so the result popup is found even
			// while hidden.
			var result = gui.GetComponentInChildren<ResultPopup>(true);
			var outcome = Child<UILabel>("Outcome", result);
			var chest = Child<UILabel>("Chest", result);
			result.winGame.AddListener(won => outcome.text = won ? "You win" : "You lose");
			result.drawGame.AddListener(draw => outcome.text = "Draw");
			// the ad wins back lost trophies only (the server refuses it after a win or a draw)
			result.winGame.AddListener(won => result.adButton.gameObject.SetActive(!won));
			result.drawGame.AddListener(draw => result.adButton.gameObject.SetActive(!draw));
			result.presentChest.AddListener(type => chest.text = "chest " + type);
			result.adButton.onClick.Add(new EventDelegate(result.AdsTrophyRecovery));
			Btn("ResultPopup.OpenChestEvent", result.OpenChestEvent, result);
			// The turn count and the time-up event are read by reflection, since Field also
			// reaches non-public fields.
			Field<PresentIntValue>(gui, "onTurnCountChange").AddListener(n => turns.text = "turns left " + n);
			Field<ToggleEvent>(gui, "onTimesUp").AddListener(on => timesUp.text = on ? "time's up" : "");
		}

		/// <summary>
		/// GetField returns null when the runtime type has no field of that name, which makes
		/// GetValue throw; a field of another type fails the cast with InvalidCastException.
		/// </summary>
		static T Field<T>(object owner, string name) =>
			(T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(owner);

		/// <summary>A move on the board by touch, from one cell to the next; an error line or null.</summary>
		public static string Swipe(BoardCoordinate from, BoardCoordinate to)
		{
			// With no TouchInput the move is refused as the opponent's turn, the same test
			// ShowBoard uses to print whose turn it is.
			var input = Object.FindObjectOfType<TouchInput>();
			if (input == null)
				return "error: not your turn";
			// Each cell's world position is turned into a screen point so the press lands where a
			// finger would.
			var start = EngineHost.WorldToScreen(from.ToWorld());
			var end = EngineHost.WorldToScreen(to.ToWorld());
			// Press, one frame, a move through the midpoint and on to the end, one frame, release,
			// one frame. From (100,200) to (100,260) the finger passes (100,230).
			UICamera.Press(input.gameObject, start);
			EngineHost.RunFrame();
			UICamera.Move((start + end) * 0.5f);
			UICamera.Move(end);
			EngineHost.RunFrame();
			UICamera.Release(end);
			EngineHost.RunFrame();
			// Null means the swipe was sent.
			return null;
		}

		/// <summary>The board's cells, one line a row (top row first), when a board is shown.</summary>
		public static string ShowBoard()
		{
			var board = Object.FindObjectOfType<Board>();
			// An empty string stands for "no board".
			if (board == null || board.tiles == null || board.tiles.transform.Find("Tiles") == null)   // no board before the duel starts
				return "";
			var input = Object.FindObjectOfType<TouchInput>();
			var sb = new StringBuilder("turn: " + (input != null ? "yours" : "opponent's") + "\n");
			sb.Append("board (cell = owner m/o/- (mine/opponent's/neutral), colour 0-5 or * and kind h/v/w/u/m/f/p/l/c):\n");
			// Rows run from height - 1 down to 0, so with height 9 row 8 prints first.
			for (int y = board.height - 1; y >= 0; y--)
			{
				sb.Append(y + ":");
				for (int x = 0; x < board.width; x++)
				{
					var tile = board.tiles[x, y];
					var block = tile.block;
					// Each cell is four characters: a space, the owner letter, then two spaces
					// when there is no block. A yellow stripe block on the player's tile would
					// print as " m" followed by its colour digit and kind letter.
					sb.Append(' ').Append(tile.owner == Tile.Owner.My ? 'm' : tile.owner == Tile.Owner.Opponent ? 'o' : '-');
					// A negative colour prints as "*", and the kind letter comes from Kinds at the
					// index of the block type's enum value.
					sb.Append(block == null ? "  " : (block.color < 0 ? "*" : block.color.ToString()) + Kinds[(int)block.type]);
				}
				sb.Append('\n');
			}
			// Each column label also takes four characters, so the numbers sit under the cells.
			sb.Append("  " + string.Concat(Enumerable.Range(0, board.width).Select(x => "  " + x + " ")) + "\n");
			foreach (var highlight in new[] { Highlighter.Event.Hint, Highlighter.Event.UseItems, Highlighter.Event.Pickup })
			{
				// A tile is listed when any of its CellMarks, active or not, has this event and is
				// on, written as "x,y".
				var cells = board.tiles.Where(t => t.GetComponentsInChildren<CellMark>(true).Any(h => h.events == highlight && h.on))
					.Select(t => t.position.x + "," + t.position.y).ToList();
				// A highlight with no marked cells adds no line.
				if (cells.Count > 0)
					sb.Append(highlight + ": " + string.Join(" ", cells) + "\n");
			}
			return sb.ToString();
		}

		// NORMAL, STRIPE_V, STRIPE_H, WRAPPED, UNWRAPPED, MIRROR_BALL, FISH, PAINT_BALL, LIQUORICE, COOKIE, NUM_TYPES, NONE
		const string Kinds = " vhwumfplc??";
	}

	/// <summary>A tile's highlight as the player sees it (the scene's sprite highlighters): on or off.</summary>
	public class CellMark : Highlighter
	{
		/// <summary>
		/// Set by the Highlighter's activation and cleared by its deactivation; ShowBoard reads it.
		/// The activation parameters are ignored.
		/// </summary>
		public bool on;
		protected override void OnActive(object[] param) => on = true;
		protected override void OnDeactive() => on = false;
	}

	public static partial class Prefabs
	{
		/// <summary>
		/// For each of the six colours the loop below registers 14 block prefabs, 84 in all.
		/// </summary>
		static readonly string[] colours = { "red", "orange", "yellow", "green", "blue", "purple" };

		static void RegisterGame()
		{
			Prefab<Block>("Templates/Block");
			// Each tile gets one CellMark child per highlight event, named after that event;
			// ShowBoard finds them through GetComponentsInChildren.
			EngineHost.RegisterPrefab("Templates/Tile", () =>
			{
				var b = new SceneBuilder("Tile");
				b.Root<Tile>();
				foreach (var highlight in new[] { Highlighter.Event.Hint, Highlighter.Event.UseItems, Highlighter.Event.Pickup })
					b.Make<CellMark>(highlight.ToString()).events = highlight;
				return b.Finish();
			});
			EngineHost.RegisterPrefab("Templates/TileRenderer", () =>
			{
				var b = new SceneBuilder("TileRenderer");
				b.Root<SpriteRenderer>();
				b.Root<WangTile>().spriteSheet = "Tile/Tile Sprite Sheet";
				return b.Finish();
			});
			Prefab<TileEffect>("Templates/TileEffect");
			EngineHost.RegisterPrefab("Templates/SwapEffect", () =>
			{
				var b = new SceneBuilder("SwapEffect");
				var swap = b.Root<SwapEffect>();
				swap.popTweener = b.Make<TweenScale>("pop");
				// The two backgrounds are named "first" and "second".
				swap.backgrounds = new[] { "first", "second" }.Select(n => b.Make<UISprite>(n).gameObject).ToArray();   // one a picked block
				return b.Finish();
			});
			EngineHost.RegisterPrefab("Templates/SlingshotAnim", () =>
			{
				var b = new SceneBuilder("SlingshotAnim");
				b.Root<SlingshotAnim>();
				b.rootObject.AddComponent<Animator>();   // its "Fire" animation
				return b.Finish();
			});
			Prefab<BulletAnim>("Templates/bulletAnim");
			Prefab<SequencedAnimWithBlockSprite>("Templates/SpecialBlockActivate");
			Prefab<SequencedAnimWithBlockSprite>("Templates/ExplosionBlockAnim");
			EngineHost.RegisterPrefab("Templates/bomb_effect", () =>
			{
				var b = new SceneBuilder("bomb_effect");
				// The bomb effect gets three empty sprites.
				b.Root<BombAnim>().effectSprites = new[] { new Sprite(), new Sprite(), new Sprite() };   // one a tile owner
				return b.Finish();
			});
			Prefab<MixingAnim>("Templates/MixingAnim");
			foreach (var colour in colours)
			{
				foreach (var model in new[] { "Normal", "StripeH", "StripeV", "Wrapped", "Unwrapped", "Fish", "PaintBall" })
					Prefab<SpriteRenderer>("Block/" + colour + "/" + model);
				Prefab<SequencedDestroyAnim>("Block/" + colour + "/DestroyNormal");
				Prefab<SequencedDestroyAnim>("Block/" + colour + "/DestroyMirrorBall");
				Prefab<MergeAnim>("Block/" + colour + "/Merge");
				Prefab<BeeAnim>("Block/" + colour + "/Projectile");
				foreach (var projectile in new[] { "ProjectileStripeH", "ProjectileStripeV", "ProjectileWrapped" })
					Prefab<ProjectileAnim>("Block/" + colour + "/" + projectile);
			}
			Prefab<SpriteRenderer>("Block/other/MirrorBall");
			Prefab<BlockDurabilitySprites>("Block/other/Liquorice");
			Prefab<BlockDurabilitySprites>("Block/other/Cookie");
			foreach (var destroy in new[] { "DestroyLiquorice", "DestroyCookie", "DestroyFish", "DestroyMirrorBall" })
				Prefab<SequencedDestroyAnim>("Block/other/" + destroy);
			Prefab<PetalAnim>("Block/other/Projectile");
			foreach (var bird in new[] { "BlueBird", "RedBird", "BlueBirdIs" })
				Prefab<BirdAnim>("Block/other/" + bird);
			Prefab<ButterflyAnim>("Block/other/Butterfly");
			// Every arena folder gets an allied statue and an enemy statue. Each lambda captures
			// its own statue name, because a C# foreach variable is new on each pass.
			foreach (var arena in Scenes.arenaFolders)
				foreach (var statue in new[] { "StatueAllyToki", "StatueEnemyToki" })
					EngineHost.RegisterPrefab("Arena/" + arena + "/" + statue, () => new GameObject(statue, typeof(Animator), typeof(SpriteRenderer)));
		}

		/// <summary>A prefab whose root holds T, its references filled like a scene's.</summary>
		static void Prefab<T>(string path) where T : Component
		{
			// The prefab is built only when the host asks for this path.
			EngineHost.RegisterPrefab(path, () =>
			{
				// The object is named after the last path segment, so "Templates/Block" gives
				// "Block". A path with no slash keeps its whole text, since LastIndexOf returns
				// -1.
				var b = new SceneBuilder(path.Substring(path.LastIndexOf('/') + 1));
				b.Root<T>();
				return b.Finish();
			});
		}
	}
}
