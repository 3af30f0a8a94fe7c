/*
 * Drives a practice duel in a Unity scene. Once the DuelManager reports it is initialized, it
 * builds the game mode and board and runs a coroutine loop of turns, then returns to the lobby.
 * Each turn waits for the current player's command and drains an operation queue that resolves,
 * refills and shuffles the board. It then asks the duel server to validate a board hash before
 * moving on. Server errors either hand the game to a substitute opponent or stop every coroutine
 * and end the game after a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PracticePlayManager : MonoBehaviour
{
    public Board board;
    public TouchInput localInput;
    public AIInput aiInput;
    private GameMode game;

    private OperationQueue operations;
    private PossibleMove possibleMove;
    private PossibleMoveFinder moveFinder;
    private BoardHasher hasher;
    private bool isPause;
    private StaticData.ArenaInfo practiceArenaInfo = new StaticData.ArenaInfo();
    private DateTime pauseTime = DateTime.Now;

    private void Awake()
    {
        PlayerPrefs.SetInt("ai_type", 0);
        ObjectPoolManager.Reset();
    }


    private void Start()
    {
        SingletonWithoutMono<DestroyEffectSpawner>.Instance.Reserve();
        LanguageSelector.Init();
        hasher = new BoardHasher();
        operations = new OperationQueue();
        // GiveHint becomes the touch input's hint source; it relies on moveFinder, which is only
        // created later in StartGame.
        localInput.Init(GiveHint);
        ControlPanel.Instance.hintTiming = 9f;
        SingletonWithoutMono<DuelManager>.Instance.RegisterInitializedEvent(StartGame);
    }

    public PossibleMove GetPossibleMove()
    {
        return possibleMove;
    }


    private void StartGame(DuelManager duelManager)
    {
        SingletonWithoutMono<BgmPlayer>.Instance.Play(StaticData.SoundArchive.Instance.GetInGameSound(duelManager.GetArenaInfo().id));
        duelManager.AddLocalInput(localInput);
        var arenaInfo = duelManager.GetArenaInfo();
        game = CreateGameMode(duelManager.GetGameMode());
        // The turn limit and board layout come from the practiceArenaInfo field, not from the duel
        // manager's arena info. For SpreadColorMode, Init also subscribes the tile counter to
        // board updates before MainGameLoop raises its first BoardUpdated.
        game.Init(practiceArenaInfo.turnLimit, duelManager.GetPlayersInfo());
        board.Init(practiceArenaInfo, game);
        aiInput.Init(board, game);
        moveFinder = new PossibleMoveFinder(board, true);
        InGameEvents.GameStart(duelManager);
        StartCoroutine(MainGameLoop());
    }

    public GameMode CreateGameMode(GameType type)
    {
        switch (type)
        {
            case GameType.SpreadColor: return SpreadColorMode.Load();
            case GameType.Tutorial: return SingletonWithoutMono<TutorialManager>.Instance.GetGameMode();
            default: throw new ArgumentException(string.Concat("Unknown GameMode value : ", type));
        }
    }

    private IEnumerator MainGameLoop()
    {
        // Null on the first pass, so the opening iteration only settles the initial board without
        // asking anyone for input.
        DuelPlayerInfo turnOwner = null;

        bool isIntro = false;

        // Raised before the intro so subscribers, such as SpreadColorMode's tile counter, have
        // scores from the initial board.
        InGameEvents.BoardUpdated(board);

        // ---- Board init----- Intro
        yield return StartCoroutine(InGameGUIManager.Instance.ShowIntro());

        // set default above Name
        InGameGUIManager.Instance.FinishTurn(Tile.Owner.Neutral, game.remainedTurns);

        int beforeScore;
        int afterScore;
        // Main Game Loop
        do
        {
            beforeScore = game.scores[Tile.Owner.My];

            if (turnOwner != null)
            {
                yield return StartCoroutine(InGameEvents.TurnStart());

                yield return StartCoroutine(WaitForInput(turnOwner));
                // Shows the count as it will be after ValidateGameStatus advances the turn: with
                // 10 turns remaining, 9 is shown right after this move.
                InGameGUIManager.Instance.TurnCountChange(game.remainedTurns - 1);
            }

            yield return StartCoroutine(DeleteAndFillBlocks());
            yield return WaitForInputConfirm();

            afterScore = game.scores[Tile.Owner.My];

            // 나의 차례이고 and 점수가 올랐다 then 점수 연출
            if (turnOwner != null &&
                turnOwner.affiliation == Tile.Owner.My &&
                afterScore > beforeScore)
            {
                yield return StartCoroutine(this.ScoreEffect(afterScore - beforeScore));

            }

            InGameEvents.TurnEnded();

            localInput.DeactiveItem();

            // 게임 intro 이후 처음 뿌실 때 ready fight
            if (!isIntro)
            {
                yield return StartCoroutine(InGameGUIManager.Instance.ShowStart());
                isIntro = true;
            }

            // tile effect them 지원 하도록 수정
            while (board.tiles.TileEffectActivate())
            {
                yield return null;
            }

            yield return StartCoroutine(ValidateGameStatus((out_nextPlayer) => { turnOwner = out_nextPlayer; }));
        } while (turnOwner != null);


        yield return StartCoroutine(InGameGUIManager.Instance.ShowOutro(game.scores));
        EndGame(false);
    }


    private IEnumerator ScoreEffect(int diffCount)
    {
        // Gains under 15 return at once; a gain of 20 shows the effect and holds the main loop for
        // 1.2 seconds.
        if (diffCount >= 15)
        {
            InGameGUIManager.Instance.ScoreEffect(diffCount);
            yield return new WaitForSeconds(1.2f);
        }
    }

    /// <summary>
    /// Fixed scores: My reads 0, Opponent reads 81, and any other owner falls back to 0.
    /// </summary>
    class LoseScores : Scores
    {
        private const int myScore = 0;
        private const int opponentScore = 81;

        public int this[Tile.Owner affiliation]
        {
            get
            {
                switch (affiliation)
                {
                    case Tile.Owner.My:
                        return myScore;
                    case Tile.Owner.Opponent:
                        return opponentScore;
                    default:
                        return myScore;
                }
            }
        }
    }


    private void EndGame(bool byError)
    {
        // Runs as a new coroutine, so it still executes when called right after StopAllCoroutines.
        StartCoroutine(EndGameAux(byError));
    }

    private IEnumerator EndGameAux(bool byError)
    {
        // active false전에 상대턴 제거
        InGameGUIManager.Instance.FinishTurn(Tile.Owner.Neutral, 0);

        // Surrender passes true and skips this one-frame wait.
        if (!byError)
        {
            GameResult result = null;
            yield return null;
        }

        operations.Dispose();
        // Fires the end handlers, which for SpreadColorMode unsubscribe the mode, then clears
        // every event before the scene load.
        InGameEvents.GameEnded();
        SceneManager.LoadScene("LobbyScene");
        yield break;
    }

    private IEnumerator ValidateGameStatus(Action<DuelPlayerInfo> returnNextPlayer)
    {
        DuelPlayerInfo nextPlayer;
        {
            // The hash is taken before the turn advances, so it captures the board and scores this
            // turn produced.
            var boardHash = hasher.CalculateHash(board, game.scores);
            nextPlayer = game.MoveToNextTurn();
            // The game is finished when no player is left or the mode reports its own end; for
            // SpreadColorMode that includes one side holding no tiles.
            var isFinished = nextPlayer == null || game.isFinished == true;  // 멀티 게임에서 승패 조건 관련해서 임의 변경

            string nextPlayerId;

            if (isFinished)
            {
                nextPlayer = null;
                nextPlayerId = null;

                ReplayRecorder.Instance.Record(boardHash, null);
            }
            else
            {
                nextPlayerId = nextPlayer.rawId.ToString();
                InGameGUIManager.Instance.ShowPlayerId(nextPlayer.rawId);
                InGameGUIManager.Instance.FinishTurn(nextPlayer.affiliation, game.remainedTurns);

                ReplayRecorder.Instance.Record(boardHash, nextPlayer.rawId.ToString());
            }

            var keepContinue = false;
            // The server decides whether play goes on. A communication error goes to
            // OnServerCommunicationError and sets keepContinue true, so that handler, not this
            // check, decides how the game continues.
            yield return GameServerManager.duelServer.ValidateGameStatus(boardHash, nextPlayerId, game.scores, (out_keepContinue) => { keepContinue = out_keepContinue; }, (error) =>
            {
                OnServerCommunicationError(error);
                keepContinue = true;
            });

            if (!keepContinue)
                nextPlayer = null;
        }

        returnNextPlayer(nextPlayer);
        yield return InGameGUIManager.Instance.OnValidationFinish();
    }

    private IEnumerator WaitForInput(DuelPlayerInfo player)
    {
        if (player == null)
            yield break;

        // Stays true only when the first queued operation fails to apply, which sends the player
        // back for new input.
        var needUserInput = true;

        while (needUserInput)
        {
            InGameEvents.StartInput();

            Command command = null;
            GameServerError error = null;
            // The controller answers through one of two callbacks; the command stays locked until
            // it is recorded and applied below.
            player.controller.WaitForInput((out_command) =>
            {
                command = out_command;
                command.isLock = true;
            },
            (out_error) =>
            {
                error = out_error;
            });

            yield return new WaitUntil(() => command != null || error != null);
            localInput.StartCapture(null);
            InGameEvents.FinishInput();

            if (error != null)
            {
                // On error needUserInput stays true, so input is requested again unless the
                // handler stopped all coroutines, as happens after a substitute opponent takes
                // over.
                OnServerCommunicationError(error);
            }
            else
            {
                if (player.controller.showUsedItemPopup)
                {
                    yield return InGameGUIManager.Instance.ShowActiveItem();
                }

                ReplayRecorder.Instance.Record(command);

                command.isLock = false;
                command.Apply();

                // If applying the command left the operation queue empty, input is done.
                if (!operations.hasAny)
                    break;

                // Only the first queued operation runs inline here; the rest are left for
                // DeleteAndFillBlocks.
                var op = operations.ApplyFirstOperation(board, (hasApplied) => { needUserInput = !hasApplied; });
                while (op.MoveNext())
                    yield return op.Current;
            }
        }
        player.controller.Confirm(OnServerCommunicationError);
    }

    private IEnumerator DeleteAndFillBlocks()
    {
        do
        {
            // Drains every queued operation, and HasMoreOperations pushes a refill while empty
            // tiles remain, so the board ends up full.
            while (HasMoreOperations())
            {
                var op = this.operations.ApplyFirstOperation(board, null);

                while (op.MoveNext())
                    yield return op.Current;
            }


            yield return EffectManager.Instance.PlayEffects();


            // The found move is kept for GetPossibleMove. With no move, the board is shuffled and
            // the outer loop resolves the shuffle, repeating until a move exists.
            possibleMove = moveFinder.Find();
            if (possibleMove == null)
            {
                yield return StartCoroutine(InGameGUIManager.Instance.ShowShuffle());

                operations.Push(new ShuffleBoard());
                InGameEvents.BoardShuffled();
            }
        } while (possibleMove == null);
    }

    private bool HasMoreOperations()
    {
        if (operations.hasAny)
            return true;

        // Pushes a RefillBoard as a side effect, so the caller's next ApplyFirstOperation applies
        // it.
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

    private IEnumerator WaitForInputConfirm()
    {
        // On the first pass of MainGameLoop, SpreadColorMode's current player is still null, so
        // nothing is awaited.
        var player = game.currentPlayer;
        if (player == null)
            yield break;

        while (player.controller.hasConfirmed == false)
            yield return null;
    }

    private void OnServerCommunicationError(GameServerError error)
    {
        // Only a disconnected opponent with substitution allowed is recovered: the DuelManager
        // takes over and the running coroutines keep going.
        var needSwitchOpponent = ControlPanel.Instance.allowSubstituteOpponent && (error == GameServerError.Defined.OPPONENT_DISCONNECTED);
        if (needSwitchOpponent)
        {
            SingletonWithoutMono<DuelManager>.Instance.OpponentDisconnected();
            return;
        }

        // Any other error halts the main loop and every pending wait, and the game ends from the
        // popup's callback.
        StopAllCoroutines();
        SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.alert, true);
        NotificationPopup.Popup(error.ToString()).AddCallback(() => EndGame(false));
    }

    public PossibleMove GiveHint(bool enable)
    {
        // A special pattern is preferred, and its coordinates are highlighted or cleared according
        // to enable. Otherwise the local player's three-match from the finder is returned without
        // highlighting.
        var specialPattern = moveFinder.FindSpecialPattern();
        if (specialPattern != null)
        {
            foreach (var coordinate in specialPattern)
                board.SetHighlight(Highlighter.Event.Hint, coordinate, enable);
            return specialPattern;
        }

        return moveFinder.FindAIForThreeMatch(Tile.Owner.My);
    }

    // button에 matching 가능
    public void Surrender()
    {
        StopAllCoroutines();
        GameServerManager.duelServer.StopGame();
        EndGame(true);
    }
}
