using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one reward chest slot: empty, locked, unlocking with a countdown, or ready to open.
/// </summary>
public class RewardChestPresenter : SimpleListElementPresenter<RewardChestInfo>
{
    public ChestOpenPopup popup;

    public ToggleEvent onEmpty;
    public ToggleEvent onLocked;
    public ToggleEvent onUnlocking;
    public ToggleEvent onReady;

    public PresentIntValue presentChestType;
    public PresentTimeSpanValue presentTimeToOpen;

    Status _currentStatus;
    RewardChestInfo source;

    Status currentStatus
    {
        get { return _currentStatus; }
        set
        {
            _currentStatus = value;

            onEmpty.Invoke(value == Status.Empty);
            onLocked.Invoke(value == Status.Locked);
            onUnlocking.Invoke(value == Status.Unlocking);
            onReady.Invoke(value == Status.Ready);
        }
    }

    public override void Set(int index, RewardChestInfo source)
    {
        this.source = source;
        Refresh();
    }

    void Refresh()
    {
        // Stops the countdown from an earlier Refresh before any new one starts.
        StopAllCoroutines();

        if (source == null)
        {
            currentStatus = Status.Empty;
            return;
        }

        presentChestType.Invoke((int)source.type);

        if (source.timeToOpen <= TimeSpan.Zero)
        {
            currentStatus = Status.Ready;
        }
        else if (!source.isActivated)
        {
            // An idle chest shows the whole time its unlocking will take.
            currentStatus = Status.Locked;
            presentTimeToOpen.Invoke(source.requireToOpen);
        }
        else
        {
            currentStatus = Status.Unlocking;
            // The countdown calls Refresh on reaching zero, which moves the chest to Ready.
            StartCoroutine(ServerClock.Instance.Countdown(source.openAt, OnTick));
        }
    }

    void OnTick(TimeSpan timeToOpen)
    {
        presentTimeToOpen.Invoke(timeToOpen);

        if (timeToOpen > TimeSpan.Zero)
            return;

        Refresh();
    }

    public void OnButtonClicked()
    {
        switch (currentStatus)
        {
            // A ready chest opens on click, at no gem cost.
            case Status.Ready:
                GenericSingleton<LobbyGUIManager>.Instance.OpenChest(source.id, 0);
                break;

            case Status.Locked:
            case Status.Unlocking:
                StartCoroutine(ShowPopup());
                break;
        }
    }

    /// <summary>
    /// The popup may start the unlocking, so the slot is shown again once it closes.
    /// </summary>
    IEnumerator ShowPopup()
    {
        yield return popup.Show(source, transform.position);

        Refresh();
    }

    enum Status
    {
        Empty,
        Locked,
        Unlocking,
        Ready
    }
}
