/*
 * Static event hub between the game flow and the game rules. The play manager calls the raiser
 * methods at each phase, and a game mode subscribes handlers that update scores, turns and tile
 * ownership. Subscriptions last until GameEnded fires the end event and then wipes all handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public static class InGameEvents
{
    public static event Action<DuelManager> onGameStart;
    public static event Action onGameEnd;
    public static event Action onShuffle;
    public static event Action onCreateSpecialBlock;
    public static event Action onUseCardItem;
    public static event Action<BoardLookup> onBoardUpdated;
    public static event Func<CustomYieldInstruction> onTurnStart;
    public static event Action onTurnFinish;
    public static event Action onInputStart;
    public static event Action onInputFinish;

    public static event Func<IEnumerable<Tile.Owner>, Tile.Owner> estimateTileOwner;

    /// <summary>
    /// Runs Reset once, so every event has a handler before any raiser is called.
    /// </summary>
    static InGameEvents()
    {
        Reset();
    }

    public static void Reset()
    {
        // Every event except onTurnStart gets an empty handler, so the raisers can invoke without
        // a null check; this also drops every earlier subscriber.
        onGameStart = (duelManager) => { };
        onGameEnd = () => { };
        onShuffle = () => { };
        onCreateSpecialBlock = () => { };
        onUseCardItem = () => { };
        onBoardUpdated = (board) => { };
        onTurnStart = null;
        onTurnFinish = () => { };
        onInputStart = () => { };
        onInputFinish = () => { };

        // Once a subscriber is added, invoking this multicast Func returns only the last handler's
        // result, so the default Neutral applies only while nothing else is subscribed.
        estimateTileOwner = (tileOwner) => 
        {
            return Tile.Owner.Neutral;
        };
    }

    public static void GameStart(DuelManager duelManager)
    {
        onGameStart(duelManager);
    }

    public static void GameEnded()
    {
        onGameEnd();
        // Reset runs after the end handlers, so they fire once and are then removed before the
        // next game.
        Reset();
    }

    public static void BoardShuffled()
    {
        onShuffle();
    }

    public static void SpecialBlockCreated()
    {
        onCreateSpecialBlock();
    }

    public static void CardItemUsed()
    {
        onUseCardItem();
    }

    public static void BoardUpdated(BoardLookup board)
    {
        onBoardUpdated(board);
    }

    public static Tile.Owner EstimateTileOwner(IEnumerable<Tile.Owner> tileOwner)
    {
        return estimateTileOwner(tileOwner);
    }

    public static IEnumerator TurnStart()
    {
        if (onTurnStart == null)
            yield break;

        // Each subscriber's yield instruction is yielded in turn, so a Unity coroutine waits on
        // one handler before calling the next.
        foreach (Func<CustomYieldInstruction> action in onTurnStart.GetInvocationList())
            yield return action();
    }

    public static void TurnEnded()
    {
        onTurnFinish();
    }

    public static void StartInput()
    {
        onInputStart();
    }

    public static void FinishInput()
    {
        onInputFinish();
    }
}
