/*
 * Game mode asset in which players claim tiles. It loads from an asset bundle and builds the
 * starting layout from a text grid. After Init, it reacts to InGameEvents to count tiles as
 * scores, grant extra turns and decide who owns a matched group. Turns come from a TurnCounter.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;


[CreateAssetMenu]
public class SpreadColorMode : ScriptableObject, GameMode
{
    /// <summary>
    /// '.'(빈칸)으로 시작하는 줄은 무시됩니다.
    /// 0 : 플레이어 1
    /// 1 : 플레이어 2
    /// 2 : 중립 지역
    /// </summary>
    [TextArea(9, 9)]
    public string initialTiles = "000002222\n000002222\n000002222\n000002222\n000000000\n111100000\n111100000\n111100000\n111100000";

    // GameMode interface impliments

    public static GameMode Load() { return LoadAsset<SpreadColorMode>("GameMode/Spread Color Mode"); }
    protected static T LoadAsset<T>(string assetName) where T : SpreadColorMode
    {
        return SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<T>(assetName, false, new string[] { ".asset" });
    }


    private TurnCounter turnCounter;
    private TileCounter scoreCounter;
    private bool onShuffle;

    public void Init(int turnLimit, IList<DuelPlayerInfo> players)
    {
        turnCounter = new TurnCounter(turnLimit, players);
        scoreCounter = new TileCounter();
        // Starts in shuffle state, so EstimateTileOwner answers Neutral until the first
        // MoveToNextTurn, while the turn counter's current player is still null.
        onShuffle = true;

        InGameEvents.onGameEnd += Dispose;
        InGameEvents.onShuffle += OnShuffle;
        // A special block or a card item gives the turn player an extra turn.
        InGameEvents.onCreateSpecialBlock += PlayOneMoreTurn;
        InGameEvents.onUseCardItem += PlayOneMoreTurn;
        InGameEvents.onBoardUpdated += scoreCounter.Count;
        InGameEvents.estimateTileOwner += EstimateTileOwner;
    }

    public void Dispose()
    {
        // Exhausts the counter so currentPlayer reads null, then removes every handler Init added.
        turnCounter.Dispose();

        InGameEvents.onGameEnd -= Dispose;
        InGameEvents.onShuffle -= OnShuffle;
        InGameEvents.onCreateSpecialBlock -= PlayOneMoreTurn;
        InGameEvents.onUseCardItem -= PlayOneMoreTurn;
        InGameEvents.onBoardUpdated -= scoreCounter.Count;
        InGameEvents.estimateTileOwner -= EstimateTileOwner;
    }


    public InitialTiles GetInitialTiles(int width, int height)
    {
        // Width and height are ignored; the layout comes only from initialTiles.
        return new InitialTiles(initialTiles);
    }

    public virtual InitialBlocks GetInitialBlocks(int width) { return null; }

    public Tile.Owner EstimateTileOwner(IEnumerable<Tile.Owner> match)
    {
        if (onShuffle)
            return Tile.Owner.Neutral;

        var turnPlayerAffiliation = currentPlayer.affiliation;
        if (turnPlayerAffiliation == Tile.Owner.Neutral)
            return Tile.Owner.Neutral;

        // A turn player's tile anywhere in the match wins the group; otherwise the last
        // non-neutral owner seen does. With My to move, [Opponent, Neutral, My] gives My and
        // [Opponent, Neutral] gives Opponent.
        Tile.Owner otherOwner = Tile.Owner.Neutral;
        foreach (var itr in match)
        {
            if (itr == turnPlayerAffiliation)
                return turnPlayerAffiliation;

            if (itr == Tile.Owner.Neutral)
                continue;

            otherOwner = itr;
        }

        return otherOwner;
    }

    public DuelPlayerInfo currentPlayer
    {
        get { return this.turnCounter.Current; }
    }

    public virtual DuelPlayerInfo MoveToNextTurn()
    {
        return MoveToNextTurn(false);
    }

    protected DuelPlayerInfo MoveToNextTurn(bool isSoloPlay)
    {
        // Solo play leaves the counter untouched and keeps the current player.
        if (isSoloPlay == false)
            this.turnCounter.MoveNext();

        // Clearing the shuffle flag here makes matches from the next turn on count for a player
        // again.
        onShuffle = false;
        return this.turnCounter.Current;
    }

    public int remainedTurns
    {
        get { return turnCounter.remainedTurns; }
    }

    public bool isFinished
    {
        // Either side dropping to zero tiles ends the game even with turns left.
        get { return scoreCounter[Tile.Owner.My] == 0 || scoreCounter[Tile.Owner.Opponent] == 0 || turnCounter.Current == null; }
    }

    public Scores scores
    {
        get { return scoreCounter; }
    }

    public void OnShuffle()
    {
        onShuffle = true;
    }

    private void PlayOneMoreTurn()
    {
        turnCounter.PlayOneMoreTurn();
    }
}
