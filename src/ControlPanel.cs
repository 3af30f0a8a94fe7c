/*
 * Holds tuning values for tutorials, gameplay and block animations as one ScriptableObject asset,
 * read through the static Instance property. The first read loads the asset named ControlPanel
 * from the asset bundle manager and caches it in a static field, so later reads reuse that object.
 */
using UnityEngine;

[CreateAssetMenu()]
public class ControlPanel : ScriptableObject {
	static ControlPanel _instance;
    [Header("Tutorial")]
    public float timeToShowText = 1.5f;
	public int fontSize = 27;
	public Vector2 balloonSize = new Vector2(512f, 142f);
	public Color dimColor = new Color(0f, 0f, 0f, 0.5f);
    public string testBuildVersion;

    public int lineSpacing;
    [Header("Gameplay Config")]
	public float localPlayerTimeLimit = 3f;
	[AssetReference(typeof(BlockNameArchive), ".asset")]
	public string blockNameArchive;
	public bool allowSubstituteOpponent;
    [Tooltip("The time at before time over.")]
	public float hintTiming = 1f;
	public float networkConditionThreshold = 10f;
	public float httpRequestTimeout = 30f;
    public Block.Type debugChangeType;

    [Header("Anim Parameters")]
    public float swap_animLength = 0.2f;
    public float bee_minDuration = 1f;
    public float bee_speedCoef = 0.05f;
    public float petal_speedCoef = 0.13f;
    public float petal_minDuration;
    public float butterfly_duration = 2.0f;
    public float bird_duration = 1.5f;
    public float beam_explosionInterval = 0.05f;
    public float bomb_explosionInterval = 0.1f;

    /// <summary>
    /// Reloads whenever the cached reference compares equal to null, which under Unity's object
    /// comparison also covers a destroyed asset.
    /// </summary>
    public static ControlPanel Instance {
		get {
			if(_instance == null) {
				_instance = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<ControlPanel>("ControlPanel", false, new string[]{ ".asset" });
			}
			return _instance;
		}
	}
}
