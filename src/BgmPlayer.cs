/*
 * Keeps at most one background-music object alive. Play ignores a request for the name already
 * playing; otherwise it stops the current track's loop through SoundManager, returns its object to
 * SoundPool if it is still active, and starts the new track at full volume under the BGM root
 * object. The new object is renamed to the track name, which is what the repeat check and the
 * loop-stop call compare against.
 */
using UnityEngine;

public class BgmPlayer : SingletonWithoutMono<BgmPlayer>
{
    private const float volume = 1.0f;

    private GameObject currentBgm;

    public void Play(string bgmName)
    {
        bool isSameBgm = currentBgm != null && currentBgm.name == bgmName;

        if (isSameBgm)
        {
            return;
        }

        // If SoundManager returns no controller, currentBgm ends up null, so the next Play always
        // starts a track.
        StopOldBgm();

        currentBgm = PlayNewBgm(bgmName, GenericSingleton<SoundManager>.Instance.RootObject(SoundType.BGM));
    }

    private void StopOldBgm()
    {
        if (currentBgm == null)
        {
            return;
        }

        GenericSingleton<SoundManager>.Instance.StopLoopSound(currentBgm.name);

        if (currentBgm.gameObject.activeInHierarchy == false)
        {
            return;
        }

        SingletonWithoutMono<SoundPool>.Instance.PoolObject(currentBgm);
    }

    private static GameObject PlayNewBgm(string bgmName)
    {
        return PlayNewBgm(bgmName, null);
    }

    private static GameObject PlayNewBgm(string bgmName, GameObject parent)
    {
        SoundController newSound = GenericSingleton<SoundManager>.Instance.PlayBgm(bgmName, volume);
        if (newSound == null)
        {
            return null;
        }

        newSound.transform.parent = parent.transform;
        newSound.name = bgmName;

        MonoBehaviour.DontDestroyOnLoad(newSound);

        return newSound.gameObject;
    }

}
