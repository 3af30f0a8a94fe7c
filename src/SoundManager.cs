/*
 * A singleton that plays BGM and effect sounds. It takes objects from SoundPool, parents them
 * under one child object per SoundType, and applies per-category mute and volume settings.
 * categoryList is static, so Awake builds the category objects only while a slot is still empty.
 * Play records looping sounds by name in loopList, so StopLoopSound can return them to the pool.
 * SoundStop finds a sound by its child name in the hierarchy instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : GenericSingleton<SoundManager>
{
    public static readonly string PATH_BGM = "Sound/bgm/";
    public static readonly string PATH_EFFECT = "Sound/effect/";

    /// <summary>
    /// Indexed by (int)SoundType, with one slot each for BGM and EFFECT.
    /// </summary>
    private static readonly GameObject[] categoryList = new GameObject[]{ null, null };
    /// <summary>
    /// Both categories start muted until Initialize reads the stored settings.
    /// </summary>
    private bool[] muteSetting = new bool[]{ true, true };
    private float[] volumeSetting = new float[]{ 1, 1 };

    private Dictionary<string, GameObject> loopList = new Dictionary<string, GameObject>();

    public static readonly string[] SoundAssetExtensions = new string[] { ".mp3", ".wav", ".ogg" };

    public SoundManager()
    {
    }

    void Awake()
    {
        bool isInit = IsInit();
        if( false == isInit )
        {
            Initialize();
        }
    }

    private void Initialize()
    {
        this.muteSetting[ (int)SoundType.BGM     ] = LocalPropertyManager.IsMuteBgmSound();
        this.muteSetting[ (int)SoundType.EFFECT  ] = LocalPropertyManager.IsMuteEffectSound();

        int i = 0;
        // Slot i receives the i-th value from Enum.GetValues, which lists enum values in ascending
        // order, and each object is named after its category.
        foreach ( SoundType categoryKey in System.Enum.GetValues( typeof(SoundType) ) )
        {
            GameObject emptyObject     = GameObjectHelper.GetEmptyObject( categoryKey.ToString() );
            emptyObject.transform.parent = this.transform;
            categoryList[i]            = emptyObject;
            i++;
        }
    }

	// カテゴリ=Effect 名称="attack"
    public void SoundStop( SoundType category, string name )
    {
        // Finds the sound by the category name and then by the name that Play gave the object.
        Transform soundCategory = RecursiveFinder.FindChild( this.transform, category.ToString() );
        Transform sound = RecursiveFinder.FindChild( soundCategory, name );

        if( sound == null )
            return;

        SoundController soundController = sound.GetComponent<SoundController>();
        soundController.GetComponent<AudioSource>().Stop();
        // The loopList entry is removed only if it points to this very object. Stopping a
        // different copy with the same name leaves the tracked loop in place.
        if ( this.loopList.ContainsKey( name ) && this.loopList[ name ] == sound.gameObject )
            this.loopList.Remove( name );
        SingletonWithoutMono<SoundPool>.Instance.PoolObject( sound.gameObject );
    }

    public SoundController Play( SoundType category, string name, bool playOnce, SoundController.OnPlayCompleted onPlayComplted = null )
    {
        if ( string.IsNullOrEmpty( name ) ) return null;

        GameObject audioObject = null;
        // A NullReferenceException during the pool lookup is treated like a missing sound, and
        // Play returns null.
        try
        {
            audioObject = SingletonWithoutMono<SoundPool>.Instance.GetObject( GetSoundAssetPath(category, name) );
        }
        catch( System.NullReferenceException )
        {
            return null;
        }

        if ( audioObject == null ) return null;

        audioObject.transform.parent = categoryList[(int)category].transform;
        // Renaming the object to the key lets SoundStop find it by name later.
        audioObject.name = name;

        SoundController soundController = audioObject.GetComponent<SoundController>();
        if ( soundController == null )
        {
            soundController = audioObject.AddComponent<SoundController>();
        }

        bool   isLoop = (playOnce == false);
        // A muted category gets volume 0 as well as the mute flag, and otherwise its stored
        // volume.
        float  volume = this.muteSetting[ (int)category ] == false ? this.volumeSetting[ (int)category ] : 0;
        bool   isMute = this.muteSetting[ (int)category ];

        soundController.Play( isLoop, volume, isMute, onPlayComplted );

        // Only the first looping object for a name is tracked. Later loops under the same name are
        // not added to loopList.
        if ( playOnce == false && this.loopList.ContainsKey( name ) == false )
        {
            this.loopList.Add( name, audioObject );
        }

        return soundController;
    }

    public void PlaySoundEffect( string name, Vector3 position, bool playOnce, float startTime = 0 )
    {
        SoundController soundController = this.Play( SoundType.EFFECT, name, playOnce );
        if ( soundController != null )
        {
            soundController.transform.position = position;
            // The start offset is applied after Play has already started the source.
            soundController.GetComponent<AudioSource>().time = startTime;
        }
    }

    public void PlaySoundEffect( string name, bool playOnce = true )
    {
        this.Play( SoundType.EFFECT, name, playOnce );
    }

    public SoundController PlayBgm( string name, float volume)
    {
        SoundController soundController = this.Play( SoundType.BGM, name, false );
        if ( soundController != null )
        {
            // The volume passed in replaces the category volume that Play set. BGM always loops
            // here.
            soundController.GetComponent<AudioSource>().volume = volume;
        }
        return soundController;
    }
    
    public void StopLoopSound( string key )
    {
        if ( string.IsNullOrEmpty( key ) ) return;

        if ( this.loopList.ContainsKey( key ) )
        {
            GameObject loopObject = this.loopList[ key ];
    
            // PoolObject deactivates the object, or destroys it when it has no
            // PoolableObjectProperty.
            SingletonWithoutMono<SoundPool>.Instance.PoolObject( loopObject );
            this.loopList.Remove(key);
        }
    }
    
    public void SetGroupMute( SoundType category, bool mute )
    {
        // The stored setting also governs sounds played later; the loop below updates the ones
        // already playing.
        this.muteSetting[ (int)category ] = mute;

        GameObject sounds = categoryList[ (int)category ];
        foreach( SoundController soundController in sounds.GetComponentsInChildren<SoundController>() )
        {
            AudioSource audioSource = soundController.GetComponent<AudioSource>();

            audioSource.volume = mute == false ? this.volumeSetting[ (int)category ] : 0;
            audioSource.mute   = mute;
        }
    }

    //-----------------------------------------------//
    //  private
    //-----------------------------------------------//
    private static string GetSoundAssetPath( SoundType category, string key )
    {
        // Any category other than BGM maps to the effect folder.
        string path = category == SoundType.BGM ? PATH_BGM : PATH_EFFECT;
        return path + key;
    }

    private bool IsInit()
    {
        GameObject categoryBgm    = categoryList[ (int)SoundType.BGM    ];
        GameObject categoryEffect = categoryList[ (int)SoundType.EFFECT ];
        if ( categoryBgm == null || categoryEffect == null )
        {
            return false;
        }

        return true;
    }

    public GameObject RootObject( SoundType category )
    {
        return categoryList[ (int)category ];
    }
}
