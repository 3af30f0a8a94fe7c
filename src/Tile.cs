/*
 * A board cell that holds at most one Block and an owner. The private currentOn property keeps the
 * block's tile back-reference in step. PutBlock and SwapBlocks change occupants and register move
 * animations with EffectManager. ChangeOwner records the previous owner, fires changeEffect and
 * hands RefreshTileColor to Invoke with the delay. RefreshTileColor pushes the owner as a byte to
 * WangTile listeners. Highlight calls are forwarded to the occupying block.
 */
using UnityEngine;
using System;

[SelectionBase]
public class Tile : HighlightableObject, TileLookup, WangTileSubject
{
    /// <summary>
    /// Cast to byte and int elsewhere: Neutral 0, Opponent 1, My 2, None 3, used as WangTile digits
    /// and TileCounter slots.
    /// </summary>
    public enum Owner
    {
        Neutral,
        Opponent,
        My,
        None
    }

    public BoardCoordinate position { get; private set; }
    public event Action<byte> updateRenderers;
    public event Action<Tile.Owner, float, BoardLookup, bool> changeEffect;

    private Block _currentOn;
    /// <summary>
    /// The old block is detached before the new one is attached, so a block never keeps pointing at
    /// a tile it left.
    /// </summary>
    private Block currentOn {
        get {
            return _currentOn;
        }
        set {
            if (_currentOn != null) {
                _currentOn.tile = null;
            }

            _currentOn = value;

            if (value != null) {
                value.tile = this;
            }
        }
    }

    public Tile.Owner owner { get; private set; }
    /// <summary>
    /// Non-None only between ChangeOwner and RefreshTileColor, which resets it.
    /// </summary>
    public Tile.Owner beforeOwner { get; private set; }

    public BoardLookup board { get; private set; }

    public BlockLookup block {
        get { return currentOn; }
    }

    public bool isEmpty { get { return currentOn == null; } }
    public bool isSticked { get { return currentOn == null ? false : currentOn.isImmovable; } }
    public bool isProtected { get { return currentOn == null ?  false : currentOn.isObstacle; } }

    public void Init(Transform parent, int x, int y)
    {
        Init(parent, new BoardCoordinate(x, y));
    }

    public void Init(Transform parent, BoardCoordinate position)
    {
        name = "Tile(" + position.x + ", " + position.y + ")";
        transform.parent = parent;
        transform.localPosition = position.ToWorld();
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        this.position = position;
        currentOn = null;
        owner = Tile.Owner.Neutral;
        beforeOwner = Tile.Owner.None;
    }

    public void PutBlock(Block block)
    {
        // Drop effect
        bool drop = block != null && block.transform.position != transform.position;

        // A block already standing at this tile's position is placed without an animation.
        if (drop) {
            Move(block, this, 0.5f, 0f);
        }

        currentOn = block;
    }

    public Block GetBlock()
    {
        return currentOn;
    }

    public override void Highlight(Highlighter.Event evt, bool enable, params object[] param)
    {
        base.Highlight(evt, enable, param);

        if (currentOn == null) {
            return;
        }

        currentOn.Highlight(evt, enable, param);
    }

    public override void HighlightDuring(Highlighter.Event evt, float startAt, float untilAt, params object[] param)
    {
        base.HighlightDuring(evt, startAt, untilAt, param);

        if (currentOn == null) {
            return;
        }

        currentOn.HighlightDuring(evt, startAt, untilAt, param);
    }

    public override void DisableAllHighlighters()
    {
        base.DisableAllHighlighters();

        if (currentOn == null) {
            return;
        }

        currentOn.DisableAllHighlighters();
    }

    public void SwapBlocks(Tile other, float animDuration, float delay)
    {
        if (other == null) {
            return;
        }

        if (this == other) {
            return;
        }

        // Moves are registered before the swap because Move chooses its animation from the current
        // occupants and from whether the block belongs to this tile.
        Move(_currentOn, other, animDuration, delay);
        Move(other._currentOn, this, animDuration, delay);

        // this and other's position animation and swap value between member variable
        Util.Swap<Block>(ref _currentOn, ref other._currentOn);

        // Util.Swap bypasses the currentOn setter, so the back-references are restored by hand.
        if (_currentOn != null) {
            _currentOn.tile = this;
        }

        if (other._currentOn != null) {
            other._currentOn.tile = other;
        }
    }

    public void ChangeOwner(Tile.Owner newOwner, float delay, BoardLookup board, bool isInit = false)
    {
        // With an unchanged owner, no event fires and board is not updated.
        if (owner == newOwner) {
            return;
        }

        this.board = board;

        beforeOwner = owner;
        owner = newOwner;

        this.Invoke(RefreshTileColor, delay);
        // isInit true passes false to TileEffect, which then sets its owner at once without a
        // flight. Both events need subscribers, or this call throws.
        changeEffect(newOwner, delay, board, !isInit);
    }

    public void RefreshTileColor()
    {
        beforeOwner = Tile.Owner.None;
        updateRenderers((byte)owner);
    }

    private void Move(Block from, TileLookup to, float duration, float delay)
    {
        if (from == null) {
            return;
        }

        // A non-positive duration snaps the block into place with no animation.
        if (duration <= 0f) {
            from.transform.position = to.position.ToWorld();
            return;
        }

        Func<EffectAnimation> anim;

        // An empty target gets a drop, this tile's own block gets a picked move, and any other
        // block, such as the one coming back in a swap, gets a plain move.
        if (to.block == null) {
            anim = () => DropAnim.Init(from.gameObject, to.position);
        } else if (from == _currentOn) {
            anim = () => new PickedMoveAnim(from, to.position, duration);
        } else {
            anim = () => new MoveAnim(from.transform, to.position, duration);
        }

        // EffectManager receives a factory, so the animation object is created by the manager
        // after the delay handling rather than here.
        GenericSingleton<EffectManager>.Instance.Register(anim, delay);
    }
}
