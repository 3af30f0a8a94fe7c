/*
 * Swaps the bomb effect's sprite by owner, using the owner's enum value as the index into
 * effectSprites, and toggles the object off and back on around the swap.
 */
using UnityEngine;

public class BombAnim : SequencedDestroyAnim
{
    public Animator anim;
    public SpriteRenderer spriteRenderer;
    [SerializeField]
    public Sprite[] effectSprites;

    public void SetEffect(Tile.Owner owner)
    {
        if (spriteRenderer != null)
        {
            gameObject.SetActive(false);
            spriteRenderer.sprite = effectSprites[(int)owner];
            gameObject.SetActive(true);
        }
    }
}
