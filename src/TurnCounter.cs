/*
 * Tracks whose turn it is and how many turns remain. It cycles players in list order and lets a
 * flagged extra turn keep the same player while still using up one turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurnCounter : IDisposable
{
    readonly IList<DuelPlayerInfo> players;
    readonly int turnLimit;
    bool oneMoreTurn;
    int _currentTurnCount;

    int currentIndex;
    public TurnCounter(int turnLimit, IList<DuelPlayerInfo> players)
    {
        this.turnLimit = turnLimit;
        this.players = players;

        // -1 means not started: Current is null, and remainedTurns, after clamping, equals
        // turnLimit.
        currentTurnCount = -1;
        currentIndex = -1;
    }

    int currentTurnCount
    {
        get { return _currentTurnCount; }
        set
        {
            _currentTurnCount = value;
            remainedTurns = Mathf.Clamp(turnLimit - _currentTurnCount, 0, turnLimit);
        }
    }

    public int remainedTurns { get; private set; }

    public bool isFinished
    {
        get { return currentTurnCount >= turnLimit; }
    }

    public void PlayOneMoreTurn()
    {
        oneMoreTurn = true;
    }

    public bool MoveNext()
    {
        currentTurnCount++;

        // An extra turn consumes a count but keeps the player index. With two players and a limit
        // of 10, the first MoveNext picks player 0 with 10 left, and the next picks player 1 with
        // 9 left.
        if (oneMoreTurn)
        {
            oneMoreTurn = false;
            return true;
        }

        currentIndex = ++currentIndex % this.players.Count;
        return !isFinished;
    }

    public void Reset()
    {
        currentTurnCount = 0;
    }

    public void Dispose()
    {
        currentTurnCount = this.turnLimit;
    }

    public DuelPlayerInfo Current
    {
        get
        {
            if (isFinished)
                return null;

            if(currentTurnCount < 0)
                return null;

            return players[currentIndex];
        }
    }
}
