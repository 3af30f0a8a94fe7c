/*
 * Shows whose turn it is, or a one-more-turn popup when the same player moves again, through
 * handlers hooked to InGameGUIManager's ShowPlayerId and HidePlayerId. Show records the start
 * time, and Hide waits until minimumDisplayTime has passed before hiding both displays, so each
 * one stays up long enough to read. GameEnd reuses the label for the result text.
 */
using System.Collections;

using UnityEngine;

public class CurrentPlayer: MonoBehaviour, GUIEventSubscriber
{
    const string suffix = "";

    public UILabel label;
    public GameObject oneMoreTurnPopup;
    
    int lastPlayerId;
    float startTime;
    float elapsedTimes
    {
        get
        {
            return Time.time - startTime;
        }
    }

    public float minimumDisplayTime = 1.0f;

    public bool isActive
    {
        get
        {
            // Show ignores calls while either display is up, so overlapping calls cannot restart
            // the timer.
            return label.isActiveAndEnabled || oneMoreTurnPopup.activeSelf;
        }
    }

    public void RegisterGUIEventHandler()
    {
        InGameGUIManager.Instance.ShowPlayerId += Show;
        InGameGUIManager.Instance.HidePlayerId += Hide;
    }

    public void Show(int playerId)
    {
        if (isActive)
        {
            return;
        }

        startTime = Time.time;

        // lastPlayerId starts at 0, so a first call with id 0 shows the one-more-turn popup
        // instead of the player's id.
        if (playerId != lastPlayerId)
        {
            label.text = DuelManager.Instance.GetPlayerInfo(playerId).id + "";
            label.enabled = true;
        }
        else
        {
            SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.oneMoreTurn);
            oneMoreTurnPopup.SetActive(true);
        }
        lastPlayerId = playerId;
    }

    public void GameEnd(Scores scores)
    {
        label.text = GetGameOverText(scores);
        label.enabled = true;
    }

    static string GetGameOverText(Scores scores)
    {
        if (scores == null)
        {
            return "Game Over !!";
        }

        int my = scores[Tile.Owner.My];
        int opp = scores[Tile.Owner.Opponent];

        if (my == opp)
            return "Draw !!";
        else if (my < opp)
            return "Lose";
        else
            return "Win !!";
    }

    public Coroutine Hide()
    {
        if (!isActive)
        {
            return null;
        }

        return StartCoroutine(HideAux());
    }

    IEnumerator HideAux()
    {
        while (elapsedTimes <= minimumDisplayTime)
        {
            yield return null;
        }

        label.enabled = false;
        oneMoreTurnPopup.SetActive(false);
    }
}
