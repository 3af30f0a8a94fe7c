/*
 * Plays a blinking warning with a sound when the remaining turn count changes to a value from 1 up
 * to warnThreshold. The animation's end calls OnFinishAnim to hide it.
 */
using UnityEngine;

public class CountdownAnim : MonoBehaviour
{
    public UILabel popup;
    public int warnThreshold = 5;

    int currentTurn = 99;

    public void OnTurnChange(int remainedTurns)
    {
        if (currentTurn == remainedTurns)
        {
            return;
        }
        currentTurn = remainedTurns;

        bool shouldPlayBlink = remainedTurns > 0 && remainedTurns <= warnThreshold;
        if (!shouldPlayBlink)
        {
            return;
        }

        SoundManager.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.alert);

        popup.text = remainedTurns.ToString();
        gameObject.SetActive(true);
    }

    public void OnFinishAnim()
    {
        gameObject.SetActive(false);
    }
}
