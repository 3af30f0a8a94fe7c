/*
 * Runs one duel scene from start to finish as a Unity component. Once the duel manager reports
 * that it is initialized, it builds the game mode, board, AI input and move finder, then starts a
 * coroutine loop. Each turn of that loop waits for a player command, drains queued board
 * operations, refills empty tiles, and shuffles when no move exists. It then asks the server to
 * validate a board hash before handing over to the next player. The loop stops when no next player
 * comes back; the result is then requested and the lobby loads. Server errors either hand the
 * match to a substitute opponent or stop all coroutines and show a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.SceneManagement;
using StaticData;
using Object = System.Object;
using Random = UnityEngine.Random;

public class GamePlayManager : MonoBehaviour
{
	public Board board;
	public TouchInput localInput;
	public AIInput aiInput;

	/// <summary>
	/// Assigned in StartGame and read for scores, remaining turns and the current player, so
	/// nothing below may run before StartGame.
	/// </summary>
	GameMode game;
	/// <summary>
	/// Board operations consumed one at a time by ApplyFirstOperation; it is created in Start and
	/// disposed only on the scene-leaving paths.
	/// </summary>
	OperationQueue operations;
	/// <summary>
	/// Latest result of moveFinder.Find. DeleteAndFillBlocks keeps looping while it is null, so it
	/// is non-null once that coroutine returns.
	/// </summary>
	PossibleMove possibleMove;
	PossibleMoveFinder moveFinder;
	private BoardHasher hasher;
	private bool isPause = false;
	private DateTime pauseTime = DateTime.Now;
	/// <summary>
	/// Set once the result request or the pause disconnect has run, so neither runs a second time.
	/// </summary>
	bool duelEnd = false;

	/// <summary>
	/// True means the one-time random block placement is done. StartGame clears it only for one
	/// arena id, so only that arena gets the placement after its first fill.
	/// </summary>
	private bool blockInit = true;

	private void Awake()
	{
		// Awake runs before Start, so the pools are reset before Start reserves effects from them.
		ObjectPoolManager.Reset();
	}
	
	void Start()
	{
		SingletonWithoutMono<DestroyEffectSpawner>.Instance.Reserve();
		LanguageSelector.Init();

		hasher = new BoardHasher();
		operations = new OperationQueue();
		localInput.Init(GiveHint);
		ControlPanel.Instance.hintTiming = 2.0f;

		// Everything that needs duel data is deferred to StartGame, which runs only after the duel
		// manager is initialized.
		SingletonWithoutMono<DuelManager>.Instance.RegisterInitializedEvent(StartGame);
	}

	public PossibleMove GetPossibleMove()
	{
		return possibleMove;
	}

	// This is entrance of GamePlay.
	private void StartGame(DuelManager duelManager)
	{
		SingletonWithoutMono<BgmPlayer>.Instance.Play(SoundArchive.Instance.GetInGameSound(duelManager.GetArenaInfo().id));

		// Field Init
		duelManager.AddLocalInput(localInput);

		ArenaInfo arenaInfo = duelManager.GetArenaInfo();
		game = CreateGameMode(duelManager.GetGameMode());
		
		// Order matters: game is initialized before board and aiInput receive it, and the move
		// finder is built on the initialized board.
		game.Init(arenaInfo.turnLimit, duelManager.GetPlayersInfo());
		board.Init(arenaInfo, game);
		aiInput.Init(board, game);
		moveFinder = new PossibleMoveFinder(board, true);

		InGameEvents.GameStart(duelManager);
		if (arenaInfo.id == 4000006)
		{
			blockInit = false;
		}
		duelManager.InitValidation();
		
		StartCoroutine(MainGameLoop());
		

	}

	/// <summary>
	/// Any type other than SpreadColor or Tutorial throws ArgumentException, which stops StartGame
	/// before the loop starts.
	/// </summary>
	public GameMode CreateGameMode(GameType type)
	{
		
		switch (type)
		{
			case GameType.SpreadColor:
				IgaworksUnityPluginAOS.Adbrix.retention("GameStart");
				return SpreadColorMode.Load();
			case GameType.Tutorial:
				// The tutorial skip goes through Surrender, which ends with byError true and so
				// never requests a server result.
				SingletonWithoutMono<TutorialManager>.Instance.SkipCallback = Surrender;
				return SingletonWithoutMono<TutorialManager>.Instance.GetGameMode();
			default:
				throw new ArgumentException("Unknown GameMode value : " + type);
		}
	}

	IEnumerator MainGameLoop()
	{
		// Main Loop! - 게임의 메인 루프
		DuelPlayerInfo turnOwner = null;
		// The first pass has turnOwner null, so it takes no input; it only fills the board, plays
		// the start animation and validates to get the first player.
		bool isIntro = false;
		
		// GameIntro
		yield return StartCoroutine(InGameGUIManager.Instance.ShowIntro()); 

		// TurnCount
		InGameGUIManager.Instance.FinishTurn(Tile.Owner.Neutral, game.remainedTurns);


		int beforeScore, afterScore;
		do
		{
			beforeScore = game.scores[Tile.Owner.My];
			if (turnOwner != null)
			{
				// TiggerEvent by Turn start.
				yield return StartCoroutine(InGameEvents.TurnStart());
				// Input
				yield return StartCoroutine(WaitForInput(turnOwner));
				// Shows one less than game.remainedTurns because ValidateGameStatus, which
				// advances the turn, has not yet run for this turn.
				InGameGUIManager.Instance.TurnCountChange(game.remainedTurns-1);
			}
			yield return StartCoroutine(DeleteAndFillBlocks());
			// Waits for the confirmation that WaitForInput requested through Confirm.
			yield return WaitForInputConfirm();
			afterScore = game.scores[Tile.Owner.My];
			// 점수 상승 이펙트를 띄운다.
			if (turnOwner != null && turnOwner.affiliation == Tile.Owner.My && afterScore > beforeScore)
			{
				yield return StartCoroutine(ScoreEffect(afterScore - beforeScore));
			}
			InGameEvents.TurnEnded();
			localInput.DeactiveItem();
			
			if (!isIntro)
			{
				yield return StartCoroutine(InGameGUIManager.Instance.ShowStart());
				isIntro = true;
			}
			
			// Polled once per frame until no tile effect is still active.
			while(board.tiles.TileEffectActivate())
				yield return null;
				
			InGameEvents.BoardUpdated(board);
			// The callback writes turnOwner, and a null value ends the do-while.
			yield return StartCoroutine(ValidateGameStatus(out_nextPlayer => turnOwner = out_nextPlayer));
			
		} while (turnOwner != null);
		yield return StartCoroutine(InGameGUIManager.Instance.ShowOutro(game.scores));

		EndGame(false);
	}

	/// <summary>
	/// Only gains of 15 or more show the effect and add 1.2 seconds; a gain of 14 returns at once.
	/// </summary>
	IEnumerator ScoreEffect(int diffCount)
	{
		if (diffCount >= 15)
		{
			GenericSingleton<InGameGUIManager>.Instance.ScoreEffect(diffCount);
			yield return new WaitForSeconds(1.2f);
		}
	}

	void EndGame(bool byError)
	{
		StartCoroutine(EndGameAux(byError));
	}
	
	IEnumerator EndGameAux(bool byError)
	{
		// game over before 0, gui update to 0
		InGameGUIManager.Instance.FinishTurn(Tile.Owner.Neutral, 0);

		// If the result request fails, its error handler stops this coroutine and its popup calls
		// EndGame(false) again. duelEnd is then true, so the second pass skips the request and
		// just loads the lobby.
		if (!duelEnd)
		{
			duelEnd = true;
			if (!byError)
			{
				GameResult gameResult = null;
				yield return GameServerManager.duelServer.RequestGameResult(
					game.scores,
					out_gameResult => gameResult = out_gameResult,
					new ErrorResponse(EndAuxForServerConnectionError));
				// With no result the game-over screen is skipped, but the lobby still loads.
				if (gameResult != null)
				{
					yield return GenericSingleton<InGameGUIManager>.Instance.GameOver(gameResult);
				}
			}
		}
		operations.Dispose();
		InGameEvents.GameEnded();
		SceneManager.LoadScene("LobbyScene");
	}

	IEnumerator ValidateGameStatus(Action<DuelPlayerInfo> returnNextPlayer)
	{
		// Check if game is over
		var boardHash = hasher.CalculateHash(board, game.scores);
		DuelPlayerInfo nextPlayer = game.MoveToNextTurn();

		bool isFinished = (nextPlayer == null || game.isFinished == true);
		string nextPlayerId;
		if (isFinished)
		{
			nextPlayer = null;
			nextPlayerId = null;
			SingletonWithoutMono<ReplayRecorder>.Instance.Record(boardHash, null);
		}
		else
		{
			nextPlayerId = nextPlayer.rawId.ToString();
			InGameGUIManager.Instance.ShowPlayerId(nextPlayer.rawId);
			InGameGUIManager.Instance.FinishTurn(nextPlayer.affiliation, game.remainedTurns);
			SingletonWithoutMono<ReplayRecorder>.Instance.Record(boardHash, nextPlayer.rawId.ToString());
		}
		bool keepContinue = false;
		GameServerError validateError = null;
		yield return GameServerManager.duelServer.ValidateGameStatus(
			boardHash,
			nextPlayerId,
			game.scores,
			(out_keepContinue) => keepContinue = out_keepContinue,
			(error) => validateError = error);
		// If the server says stop without an error, the game ends. With an error, the substitute
		// flow runs and nextPlayer is kept, so the loop goes on.
		if (keepContinue == false)
		{
			if (validateError != null)
			{
                yield return StartCoroutine(ChangeAutoMatch(validateError));
			}
			else
			{
				nextPlayer = null;
			}
		}

		returnNextPlayer(nextPlayer);
		
		yield return GenericSingleton<InGameGUIManager>.Instance.OnValidationFinish();
	}

	/// <summary>
	/// One command is applied per pass. If the queued operation reports it did not apply,
	/// needUserInput stays true and the same player is asked again. An empty queue after the
	/// command ends the wait at once.
	/// </summary>
	IEnumerator WaitForInput(DuelPlayerInfo player)
	{
		if (player == null)
			yield break;
		bool needUserInput = true;
		while (needUserInput)
		{
			InGameEvents.StartInput();

			// Toggle all input here. ( Local / Network / AI )
			Command command = null;
			GameServerError error = null;
			player.controller.WaitForInput(
				(out_command) =>
				{
					command = out_command;
					// The command stays locked until it is recorded for replay, then unlocked just
					// before Apply.
					command.isLock = true;
				},
				(out_error) => error = out_error);
			yield return new WaitUntil(() => command != null || error != null);
			localInput.StartCapture(null);
			InGameEvents.FinishInput();

			// A server error does not clear needUserInput, so after the substitute flow the same
			// player is asked for input again.
			if (error != null)
			{
				// Error of Server ex)Dispatch method parameter value check error
				yield return StartCoroutine(ChangeAutoMatch(error));
			}
			else
			{
				if (player.controller.showUsedItemPopup)
					yield return InGameGUIManager.Instance.ShowActiveItem();

				SingletonWithoutMono<ReplayRecorder>.Instance.Record(command);
				command.isLock = false;
				command.Apply();
				if (operations.hasAny == false)
				{
					break; // exit while loop
				}
				
				var op = operations.ApplyFirstOperation(board, hasApplied => needUserInput = (hasApplied == false));
				while (op.MoveNext())
					yield return op.Current;
			}
		}
		InGameEvents.BoardUpdated(board);

		player.controller.Confirm(OnServerCommunicationError);
	}
	
	/// <summary>
	/// Drains operations, with refills, until the queue is empty and no tile is empty. It then
	/// plays effects, runs the one-time block placement, and repeats whole rounds until a possible
	/// move exists.
	/// </summary>
	IEnumerator DeleteAndFillBlocks()
	{
		do
		{
			while (HasMoreOperations())
			{
				var op = operations.ApplyFirstOperation(board);
				while (op.MoveNext())
					yield return op.Current;
				InGameEvents.BoardUpdated(board);
			}
			yield return GenericSingleton<EffectManager>.Instance.PlayEffects();
			if (!blockInit && SingletonWithoutMono<DuelManager>.Instance.GetGameMode() != GameType.Tutorial)//게임이 시작되고 배치가 완료된 플레이에
			{
				int stoneBlockType = 1;

				// With stoneBlockType at 1 this is always 1, and the coordinate branch below is
				// the one taken.
				int stoneBlockLife = stoneBlockType == 0 
				? PassiveSingleton<RandomManager>.Instance.Get(1, 4) 
				: 1;

				var durabilityList = new List<int>();
				
				var coordlist = new List<BoardCoordinate>();
				durabilityList.Add(PassiveSingleton<RandomManager>.Instance.Get(1, 4));
				durabilityList.Add(PassiveSingleton<RandomManager>.Instance.Get(1, 4));
				durabilityList.Add(PassiveSingleton<RandomManager>.Instance.Get(1, 4));
				durabilityList.Add(PassiveSingleton<RandomManager>.Instance.Get(1, 4));
				durabilityList.Add(PassiveSingleton<RandomManager>.Instance.Get(1, 4));
				durabilityList.Add(PassiveSingleton<RandomManager>.Instance.Get(1, 4));
				
				if (stoneBlockType == 0)//석화
				{
					for (int i = 0; i < 9; i++)
					{
						for (int i1 = 0; i1 < 9; i1++)
						{
							if (i == 4 || i1 == 4)
							{
									
								coordlist.Add(new BoardCoordinate(i,i1));
							}
						}
					}
				}
				else//돌
				{
						
					// i drops only when a coordinate is new, giving 16 distinct cells. Values 16
					// to 14 give three cells from Get(0,4) by Get(0,4), 13 to 11 give three, 10 to
					// 8 give three, and 7 to 5 give three, one per corner pairing. Values 4 and 3
					// give two cells with x fixed at 4, and values 2 and 1 give two with y fixed
					// at 4.
					int i = 16;
					while (i > 0)
					{
						BoardCoordinate D;
						if (i >= 14)
						{
							D = new BoardCoordinate( 
								PassiveSingleton<RandomManager>.Instance.Get(0, 4),
								PassiveSingleton<RandomManager>.Instance.Get(0, 4));
						}
						else if (i > 10)
						{
							D = new BoardCoordinate(
								PassiveSingleton<RandomManager>.Instance.Get(5, 9),
								PassiveSingleton<RandomManager>.Instance.Get(0, 4));
						}
						else if (i > 7)
						{
							D = new BoardCoordinate(
								PassiveSingleton<RandomManager>.Instance.Get(0, 4),
								PassiveSingleton<RandomManager>.Instance.Get(5, 9)
							);
						}
						else if (i > 4)
						{
							D = new BoardCoordinate(
								PassiveSingleton<RandomManager>.Instance.Get(5, 9),
								PassiveSingleton<RandomManager>.Instance.Get(5, 9));
						}
						else if (i > 2)
						{
							D = new BoardCoordinate(
								4,
								PassiveSingleton<RandomManager>.Instance.Get(0, 9));
						}
						else
						{
							D = new BoardCoordinate(
								PassiveSingleton<RandomManager>.Instance.Get(0, 9),
								4);
						}

						// A repeated coordinate is drawn again without counting down.
						if (coordlist.Exists(data => data.x == D.x && data.y == D.y ) == false)
						{
							coordlist.Add(D);
							i--;
						}
					}
				}


				PassiveSingleton<OperationRequester>.Instance.Push(new ChangeBlocks(Block.Type.COOKIE, coordlist, durabilityList, false, Tile.Owner.Neutral));

				while (HasMoreOperations())
				{
					var op = operations.ApplyFirstOperation(board);
					while (op.MoveNext())
						yield return op.Current;
					InGameEvents.BoardUpdated(board);
				}
				

				// Set only after the placed blocks have been applied, so the placement runs once
				// per game.
				blockInit = true;
			}
			
			possibleMove = moveFinder.Find();
			if (possibleMove == null)
			{
				// There's no possible movement -> board need to be shuffled.
				yield return StartCoroutine(InGameGUIManager.Instance.ShowShuffle());
				// The shuffle is applied by HasMoreOperations on the next round, and the move
				// search then runs again.
				operations.Push(new ShuffleBoard());
				InGameEvents.BoardShuffled();
			}
		} while (possibleMove == null);
	}

	/// <summary>
	/// With an empty queue but a tile holding no block, this queues a RefillBoard and returns true,
	/// so the caller applies it and checks again.
	/// </summary>
	bool HasMoreOperations()
	{
		if (operations.hasAny)
			return true;

		if (IsThereEmptyTile(board))
		{
			operations.Push(new RefillBoard());
			return true;
		}

		return false;
	}

	static bool IsThereEmptyTile(BoardLookup board)
	{
		foreach (TileLookup tile in board)
		{
			if (tile.block == null)
				return true;
		}

		return false;
	}

	IEnumerator WaitForInputConfirm()
	{
		// With no current player, as on the first pass, there is nothing to wait for.
		DuelPlayerInfo currentPlayer = game.currentPlayer;
		if (currentPlayer == null)
		{
			yield break;
		}
		while (currentPlayer.controller.hasConfirmed == false)
		{
			yield return null;
		}
	}

	private void OnServerCommunicationError(GameServerError error)
	{
		bool activeSubstituteOpponent = ControlPanel.Instance.allowSubstituteOpponent
			&& error == GameServerError.Defined.OPPONENT_DISCONNECTED;

		// Switching to a substitute needs all of these: the control panel allows it, the error is
		// an opponent disconnect, play is not single-player, and the match is not friendly.
		// Otherwise the game stops with a popup.
		if (activeSubstituteOpponent == true
            && GameServerManager.singlePlayMode == false
            && SingletonWithoutMono<DuelManager>.Instance.IsFriendlyMatch == false)
        {
            StartCoroutine(ChangeAutoMatch(error));
            return;
        }
		// This runs only when ChangeAutoMatch was not started above. It stops all
		// coroutines and shows the error popup.
		EndAuxForServerConnectionError(error);
	}
	
	/// <summary>
	/// When the substitute conditions fail, this returns at once and the caller carries on.
	/// Otherwise the popup stays for two seconds while its callback either ends the game or
	/// requests a new match.
	/// </summary>
	IEnumerator ChangeAutoMatch(GameServerError error)
	{
		
		bool activeSubstituteOpponent = ControlPanel.Instance.allowSubstituteOpponent
			&& error == GameServerError.Defined.OPPONENT_DISCONNECTED;

		if (activeSubstituteOpponent == true
			&& GameServerManager.singlePlayMode == false
			&& SingletonWithoutMono<DuelManager>.Instance.IsFriendlyMatch == false)
		{
			NotificationPopup.Handle confirmPopup = NotificationPopup.PopupWithNoButton("CONTINUE_AI_MATCH");
			confirmPopup.AddCallback(() =>
			{
				if (confirmPopup.isCanceled)
				{
					StopAllCoroutines();
					GameServerManager.duelServer.StopGame();
					EndGame(false);
				}
				else
				{
					GameServerManager.duelServer.ChangeAutoMatch(
						result =>
						{
							// Only a positive result is adopted as the new duel index and saved
							// under "duel_idx".
							if (result > 0)
							{
								SingletonWithoutMono<DuelManager>.Instance.ChangeDuelInfo(result);
								PlayerPrefs.SetInt("duel_idx", result);
								SingletonWithoutMono<DuelManager>.Instance.OpponentDisconnected();
							}
						}, new ErrorResponse(EndAuxForServerConnectionError));
				}
			});

			yield return new WaitForSeconds(2);
			confirmPopup.Close();
		}
	}
	void EndAuxForServerConnectionError(GameServerError error)
	{
		// Stopping all coroutines also halts the main loop; the popup callback then starts a fresh
		// EndGame.
		StopAllCoroutines();
		GameServerManager.duelServer.StopGame();

		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.alert);
		var popup = NotificationPopup.Popup(error.ToString());
		popup.AddCallback(() => EndGame(false));
	}

	/// <summary>
	/// Same as EndAuxForServerConnectionError, except that it requests no result and loads the
	/// splash scene.
	/// </summary>
	void OnServerCommunicationErrorGotoIntro(GameServerError error)
	{
		StopAllCoroutines();
		GameServerManager.duelServer.StopGame();

		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.alert);
		var popup = NotificationPopup.Popup(error.ToString());
		popup.AddCallback(() =>
		{
			operations.Dispose();
			InGameEvents.GameEnded();
			SceneManager.LoadScene("SplashScene");
		});
	}

	/// <summary>
	/// Highlights every cell of the local player's hint move when enable is true and clears them
	/// when it is false, then returns the move.
	/// </summary>
	public PossibleMove GiveHint(bool enable)
	{
		PossibleMove hint = moveFinder.FindAIForThreeMatch(Tile.Owner.My);//힌트 방해석을 위하여 삭제
		foreach (BoardCoordinate coord in hint)
		{
			board.SetHighlight(Highlighter.Event.Hint, coord, enable);
		}
		return hint;
	}

	/// <summary>
	/// byError true makes EndGameAux skip the server result request.
	/// </summary>
	public void Surrender()
	{
		StopAllCoroutines();
		GameServerManager.duelServer.StopGame();
		EndGame(true);
	}
	
	void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            isPause = true;
			pauseTime = DateTime.Now;
        }
    }

    void OnApplicationFocus(bool focus)
    {
		if (focus && isPause)
		{			
			isPause = false;
			// Outside the tutorial and before the duel has ended, a pause over 20 seconds ends the
			// game. For example, 25 seconds triggers it and 15 does not.
			TimeSpan pausedDuration = DateTime.Now - pauseTime;
			if (SingletonWithoutMono<DuelManager>.Instance.GetGameMode() != GameType.Tutorial && pausedDuration.TotalSeconds > 20 && !duelEnd)
			{
				//서버 검증을 받지 않은 접속 시 검증에 실패해 종료되었을 경우의 단위 20초 이상
				duelEnd = true;
				OnServerCommunicationErrorGotoIntro(new GameServerError(GameServerError.Defined.DISCONNECT_GAMEOVER));
			}
		}
    }

	/// <summary>
	/// Fixed scores: 81 for Opponent and 0 for My, Neutral and any other owner.
	/// </summary>
	private class LoseScores : Scores
	{
		private const int myScore = 0;
		private const int opponentScore = 81;

		public int this[Tile.Owner affiliation]
		{
			get
			{
				switch (affiliation)
				{
					case Tile.Owner.My: return myScore;
					case Tile.Owner.Opponent: return opponentScore;
					case Tile.Owner.Neutral:
					default: return myScore;
				}
			}
		}
	}
	
}
