/*
 * Gates replay recording for the current duel. Start creates a fresh Replay unless the duel is
 * itself a replay, and every Record or save call does nothing while no Replay exists. SaveAsFile
 * writes the replay's JSON text under Application.persistentDataPath and replaces any file with
 * the same name.
 */
using UnityEngine;
using System.IO;

public class ReplayRecorder : SingletonWithoutMono<ReplayRecorder>
{
    private Replay replay;

    public void Start(DuelInformation duelInfo)
    {
        if (duelInfo.isReplay)
        {
            replay = null;
            return;
        }

        replay = new Replay(duelInfo);
    }

    public void Record(Command command)
    {
        if (replay == null)
        {
            return;
        }

        replay.Record(command);
    }

    public void Record(string hash, string nextPlayerId)
    {
        if (replay == null)
        {
            return;
        }

        replay.Record(hash, nextPlayerId);
    }

    private string savePath { get { return Application.persistentDataPath; } }

    public void SaveAsFile(string path)
    {
        if (replay == null)
        {
            return;
        }

        var fullPath = savePath + "/" + path;

        File.WriteAllText(fullPath, replay.ToString());
    }
}
