/*
 * Maps a corner code from WangTile to a sprite; spriteTable gives the sprite index, so several
 * codes can share one sprite. The sprites load on enable when a sheet is set.
 */
using UnityEngine;

[CreateAssetMenu]
public class WangTileSpriteSheet : ScriptableObject
{
    [AssetReference(typeof(Texture2D), ".png")]
    public string spriteSheet;

    [HideInInspector]
    public int[] spriteTable;

    private Sprite[] sprites;

    public void OnEnable()
    {
        if(string.IsNullOrEmpty(spriteSheet)) {
            return;
        }

        sprites = SingletonWithoutMono<AssetBundleManager>.Instance.GetSpritesData(spriteSheet, new string[] { ".png" });
    }

    public Sprite this[int value] {
        get {
            var index = spriteTable[value];
            return sprites[index];
        }
    }
}
