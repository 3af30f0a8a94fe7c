/*
 * Saves the current replay to a file whose name fills {0} with the local time, formatted as
 * month-day hour-minute-second.
 */
using UnityEngine;
using System;

public class SaveReplayButton : MonoBehaviour
{
    public string saveFileName = "TestReplay{0}.txt";
    public void OnClick()
    {
        var fileName = string.Format(saveFileName, DateTime.Now.ToString("MM-dd HH-mm-ss"));
        SingletonWithoutMono<ReplayRecorder>.Instance.SaveAsFile(fileName);
    }
}
