/*
 * Shows one block chest slot. Set stores the entry, and Refresh sorts it into one of three
 * statuses, each driving its own toggle event. An opened chest runs a server-clock countdown whose
 * ticks update the reset timer and call Refresh again once the time runs out. A click opens the
 * chest only in the ReadyForOpen status.
 */
using System;
using UnityEngine;

public class BlockChestPresenter : SimpleListElementPresenter<BlockChestInfo>
{
    public ToggleEvent onOpenable;
    public ToggleEvent onAlreadyOpend;
    public ToggleEvent onCollectingBlocks;

    public PresentTimeSpanValue presentTimeToReset;
    public PresentRatioValue presentBlocks;

    Status _currentStatus;
    BlockChestInfo source;

    Status currentStatus
    {
        get { return _currentStatus; }
        // Invokes all three toggles on every assignment, so exactly one is true and the others are
        // switched off.
        set
        {
            _currentStatus = value;

            onCollectingBlocks.Invoke(value == Status.CollectingBlocks);
            onOpenable.Invoke(value == Status.ReadyForOpen);
            onAlreadyOpend.Invoke(value == Status.AlreadyOpened);
        }
    }

    public override void Set(int index, BlockChestInfo source)
    {
        this.source = source;
        Refresh();
    }

    void Refresh()
    {
        // Stops any countdown left from the previous entry, so a reused element never runs two
        // countdowns.
        StopAllCoroutines();

        if (source == null)
        {
            currentStatus = Status.CollectingBlocks;
            presentTimeToReset.Invoke(TimeSpan.Zero);
        }
        else if (source.timeToReset <= TimeSpan.Zero)
        {
            currentStatus = Status.CollectingBlocks;
            presentBlocks.Invoke(0, source.reqBlocks);
        }
        else if (source.isOpened)
        {
            currentStatus = Status.AlreadyOpened;
            StartCoroutine(ServerClock.Instance.Countdown(source.resetAt, OnTick));
        }
        else if (source.blocks >= source.reqBlocks)
        {
            currentStatus = Status.ReadyForOpen;
            presentBlocks.Invoke(source.blocks, source.reqBlocks);
        }
        else
        {
            currentStatus = Status.CollectingBlocks;
            presentBlocks.Invoke(source.blocks, source.reqBlocks);
        }
    }

    void OnTick(TimeSpan timeToReset)
    {
        presentTimeToReset.Invoke(timeToReset);

        if (timeToReset > TimeSpan.Zero)
            return;

        Refresh();
    }

    public void OnButtonClicked()
    {
        switch (currentStatus)
        {
            case Status.ReadyForOpen:
                GenericSingleton<LobbyGUIManager>.Instance.OpenChest(source.id, 0);
                break;
        }
    }

    enum Status
    {
        CollectingBlocks,
        AlreadyOpened,
        ReadyForOpen,
    }
}
