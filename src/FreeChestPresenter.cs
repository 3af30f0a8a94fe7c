/*
 * Shows one free chest slot as empty, waiting or owned, each status switching its own toggle.
 * While waiting, a server-clock countdown updates the earn timer and calls Refresh at zero, which
 * then moves the slot to Own. A click opens the chest only when it is owned.
 */
using System;
using UnityEngine;

public class FreeChestPresenter : SimpleListElementPresenter<FreeChestInfo>
{
    public ToggleEvent onEmpty;
    public ToggleEvent onWaitToEarn;
    public ToggleEvent onOwn;
    Status _currentStatus;

    public PresentTimeSpanValue presentTimeToEarn;
    FreeChestInfo source;

    Status currentStatus
    {
        get { return _currentStatus; }
        set
        {
            _currentStatus = value;

            onEmpty.Invoke(value == Status.Empty);
            onWaitToEarn.Invoke(value == Status.WaitToEarn);
            onOwn.Invoke(value == Status.Own);
        }
    }

    public override void Set(int index, FreeChestInfo source)
    {
        this.source = source;
        Refresh();
    }

    void Refresh()
    {
        // Stops the previous countdown so that reassigning the element never leaves two running.
        StopAllCoroutines();

        if (source == null)
        {
            currentStatus = Status.Empty;
        }
        else if (source.timeToEarn <= TimeSpan.Zero)
        {
            currentStatus = Status.Own;
        }
        else
        {
            currentStatus = Status.WaitToEarn;
            StartCoroutine(ServerClock.Instance.Countdown(source.earnAt, OnTick));
        }
    }

    void OnTick(TimeSpan timeToEarn)
    {
        presentTimeToEarn.Invoke(timeToEarn);

        // Positive remaining time only updates the label; zero or less re-evaluates the status.
        if (timeToEarn > TimeSpan.Zero)
            return;

        Refresh();
    }

    public void OnButtonClicked()
    {
        switch (currentStatus)
        {
            case Status.Own:
                GenericSingleton<LobbyGUIManager>.Instance.OpenChest(source.id, 0);
                break;
        }
    }

    enum Status
    {
        Empty,
        WaitToEarn,
        Own
    }
}
