/*
 * Draws one board corner whose sprite depends on the owners of the tiles around it. InitAsCorner
 * subscribes to each tile's updateRenderers. Each update stores the owner byte in a slot and
 * rebuilds the sprite through the sprite sheet.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class WangTile : MonoBehaviour
{
    [AssetReference(typeof(WangTileSpriteSheet), ".asset")]
    public string spriteSheet;
    private WangTileSpriteSheet sprites;

    private SpriteRenderer spriteRenderer;
    private byte[] neighbours = new byte[(int)Neighbour.ELength];

    private void Awake()
    {
        sprites = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<WangTileSpriteSheet>(spriteSheet, false, new string[] { ".asset" });
    }

    public void InitAsCorner(
            WangTileSubject rightUp,
            WangTileSubject rightBottom,
            WangTileSubject leftBottom,
            WangTileSubject leftUp)
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        CreateUpdateValueDelegate(rightUp, (int)Neighbour.RightUp);
        CreateUpdateValueDelegate(rightBottom, (int)Neighbour.RightBottom);
        CreateUpdateValueDelegate(leftBottom, (int)Neighbour.LeftBottom);
        CreateUpdateValueDelegate(leftUp, (int)Neighbour.LeftUp);
    }

    private void CreateUpdateValueDelegate(
        WangTileSubject subject, int index)
    {
        if (subject == null) {
            return;
        }

        if(BoardCoordinate.mirroredToWorld) {
            // On a mirrored board the slots are reversed, so slot 0 becomes the last one.
            index = neighbours.Length - 1 - index;
        }

        subject.updateRenderers += value => { 
            neighbours[index] = value; 
            UpdateSprite(); 
            return;
        };
    }

    private byte Evaluate()
    {
        byte result = 0;

        // Reads the slots as base-3 digits with slot 0 lowest: owners {2, 0, 1, 0} give 2 + 0 + 9
        // + 0 = 11.
        int readIndex = 1;
        foreach (var value in neighbours) {
            result += (byte)(value * readIndex);
            readIndex *= 3; 
        }

        return result;
    }

    public void UpdateSprite()
    {
        // An inactive renderer skips the update and keeps its old sprite until a later update
        // arrives.
        if (!isActiveAndEnabled) {
            return;
        }

        var bitmap = Evaluate();
        spriteRenderer.sprite = sprites[bitmap];
    }
}
