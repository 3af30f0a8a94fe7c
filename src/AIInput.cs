/*
 * Drives a computer opponent's turn. WaitForInput activates the object and starts a coroutine that
 * waits a random delay and picks a move with PossibleMoveFinder. The coroutine may first submit a
 * card item aimed at a filtered board cell, then submits the move and deactivates itself. Init
 * must run before WaitForInput, because it builds the move finder and stores the game whose
 * remainedTurns drive the item rules. isItemUsable and beforeMyTurn carry state between turns to
 * limit how often an item is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[ForceDeactivateGameObjectOnStartup]
public class AIInput : MonoBehaviour {
    private PossibleMoveFinder moveFinder;
    private GameMode game;
    public InGameInventory aiInventory;
    private int beforeMyTurn;

    public bool isPractice;
    public float delay = 1;

    private bool isItemUsable = true;

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns inactive objects, which matters because this
    /// component's GameObject is deactivated at startup; the first match is returned, or null when
    /// there is none.
    /// </summary>
    public static AIInput FindInstance() {
        var results = Resources.FindObjectsOfTypeAll<AIInput>();
        return results.IsNullOrEmpty() ? null : results[0];
    }

    public void Init(BoardLookup board, GameMode game) {
        moveFinder = new PossibleMoveFinder(board, useRandomOrder: true);
        this.game = game;
        // ai_type defaults to 1; any value of 0 or less selects practice mode, which uses the
        // three-match search and skips the item step below.
        isPractice = PlayerPrefs.GetInt("ai_type", 1) > 0 ? false : true;
    }

    public void WaitForInput(Action<UserInputs> handler) {
        gameObject.SetActive(true);

        // beforeMyTurn holds remainedTurns from the end of the last AI turn; the item lock clears
        // only once remainedTurns has dropped by two or more since then, e.g. 10 then 8 (10 > 9)
        // clears it, but 10 then 9 does not.
        if (beforeMyTurn > 0 && beforeMyTurn > (game.remainedTurns + 1)) {
            isItemUsable = true;
        }

        StartCoroutine(DoMatch(handler));
    }

    // NOTE: 클라이언트 AI
    private IEnumerator DoMatch(Action<UserInputs> handler) {
        // Random think time of one to six seconds before acting.
        yield return new WaitForSeconds(Random.Range(1f, 6f));

        var possibleMove = !isPractice ? moveFinder.FindAI() : moveFinder.FindAIForThreeMatch(Tile.Owner.Opponent);

        var allyAreaScore = 0;
        var enemyAreaScore = 0;

        if (aiInventory != null && isItemUsable && !isPractice) {
            // 턴이 넘어갈때마다 아이템을 사용하시 않도록 체크
            var usableItems = aiInventory.GetUsableCardItem();
            if (usableItems.Count > 0) {
                // Tiles owned by My count toward enemyAreaScore and Opponent tiles toward
                // allyAreaScore, since the AI plays the Opponent side here.
                for (var x = moveFinder.board.width - 1; x >= 0; --x) {
                    for (var y = 0; y < moveFinder.board.height; ++y) {
                        var tile = moveFinder.board.GetBlock(x, y).tile;
                        switch (tile.owner) {
                            case Tile.Owner.My:
                                ++enemyAreaScore;
                                break;
                            case Tile.Owner.Opponent:
                                ++allyAreaScore;
                                break;
                        }
                    }
                }

                // An item is tried when the AI holds fewer than 10 tiles, the other side holds
                // more than 40, fewer than 7 turns remain while the AI is behind, or fewer than 4
                // turns remain.
                if (allyAreaScore < 10 || enemyAreaScore > 40 || (game.remainedTurns < 7 && enemyAreaScore > allyAreaScore) || game.remainedTurns < 4) {
                    var randomIndex = Random.Range(0, usableItems.Count);
                    var activeItem = usableItems[randomIndex];

                    if (activeItem != null) {
                        var targetPlayer = SingletonWithoutMono<DuelManager>.Instance.GetPlayerInfo(Tile.Owner.Opponent);
                        var equippedItem = targetPlayer.items.Find(item => item.id.Equals(activeItem.id));
                        var targetCoord = GetPossibleCoords(equippedItem);

                        // GetPossibleCoords returns (-1, -1) when no cell qualifies, which fails
                        // this check, so no item is sent.
                        if (targetCoord.x > 0) {
                            isItemUsable = false;
                            activeItem.command.PushInputs(new BoardCoordinate[] { targetCoord });
                            // On such a turn the handler is called twice: first with this cloned
                            // item input, then with the regular move below.
                            handler(new UserInputsClone(activeItem.command));
                        }
                    }
                }
            }
        }

        handler(possibleMove.ToCommand());

        beforeMyTurn = game.remainedTurns;
        gameObject.SetActive(false);
    }

    private BoardCoordinate GetPossibleCoords(EquippedItem itemData) {
        var results = new List<BoardCoordinate>();

        // A cell is a candidate only if its block passes both the item's own constraint and the
        // tile-owner filter; one candidate is then picked at random.
        var fixedBlockFilter = itemData.GetConstraint();

        var ignoreBlockFilter = new BlockFilterByTileOwner(true, Tile.Owner.Opponent);

        foreach (var tile in moveFinder.board) {
            if (tile.block == null) {
                continue;
            }

            var isFixed = fixedBlockFilter.DoesAllow(tile.block);
            var isIgnored = ignoreBlockFilter.DoesAllow(tile.block);

            if (isFixed && isIgnored) {
                results.Add(tile.position);
            }
        }

        var hasCandidates = results.Count > 0;
        return hasCandidates ? results[Random.Range(0, results.Count)] : new BoardCoordinate(-1, -1);
    }
}

public class UserInputsClone : UserInputs {
    public UserInputsClone(UserInputs data) {
        this.itemId = data.itemId;
        // Building a new List copies the coordinates, so the clone no longer depends on the
        // source's enumerable.
        this.coords = new List<BoardCoordinate>(data.coords);
    }
    public string itemId { get; set; }
    public IEnumerable<BoardCoordinate> coords { get; set; }
}
