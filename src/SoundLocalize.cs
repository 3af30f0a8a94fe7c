/*
 * Each time the component is enabled, localizes the key into an asset bundle path and assigns the
 * .wav or .mp3 clip found there to the attached AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundLocalize : MonoBehaviour
{
    public string key;

    void OnEnable()
    {
        OnLocalize();
    }

    void OnLocalize()
    {
        AudioSource source = GetComponent<AudioSource>();

        string path = Localization.Get(key);
        var clip = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<AudioClip>(path, false, new string[] { ".wav", ".mp3" });

        source.clip = clip;
    }
}
