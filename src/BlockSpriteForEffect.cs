/*
 * Shows a pooled copy of a block's sprite as a child of this object, moved to a configured sorting
 * layer and raised by sortingOrderIncrement so it draws above the board. Set fetches the copy and
 * overrides the order of each of its renderers. Release restores those orders and returns the copy
 * to the pool. Each time the object is enabled, a coroutine sets IsSurprise on the copy's
 * animators and, one frame later, freezes the animators and particles while isDisable is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockSpriteForEffect : MonoBehaviour
{
    public int sortingOrderIncrement;
    public string sortingLayer;
    /// <summary>
    /// Resolved once in Awake, so sortingLayer must already hold its value by then; later changes
    /// to the string have no effect.
    /// </summary>
    int sortingLayerId;

    GameObject spriteObj;
    IList<CachedSprite> renderers;
    /// <summary>
    /// Set makes this true and Release clears it; EnableMethod reads it to decide whether to freeze
    /// the copy's animators and particles.
    /// </summary>
    bool isDisable;

    void Awake()
    {
        sortingLayerId = SortingLayer.NameToID(sortingLayer);
    }

    public void Set(BlockLookup source)
    {
        if (source == null)
        {
            Release();
        } else
        {
            Set(source.color, source.type, false);
        }
    }

    public void OnEnable()
    {
        StartCoroutine(EnableMethod());
    }

    public IEnumerator EnableMethod()
    {
        if (spriteObj != null)
        {
            Animator[] animators = spriteObj.GetComponentsInChildren<Animator>();
            foreach (Animator animator in animators)
            {
                animator.SetBool("IsSurprise", true);

            }
            // Waiting one frame lets the animators pick up IsSurprise before they may be disabled.
            yield return null;

            DisableAllAnimations(isDisable);
        }
    }

    public void Set(int color, Block.Type type, bool isSurprise)
    {
        // Releasing first restores the old renderers' sorting orders and pools the old copy before
        // a new one is fetched.
        bool hadTarget = (spriteObj != null) || (renderers != null);
        if (hadTarget)
        {
            Release();
        }
        spriteObj = CopyBlockSprite(color, type);
        spriteObj.transform.Init(this.transform);
        OverrideSortingOrder();
        isDisable = true;
    }

    void OverrideSortingOrder()
    {
        renderers = CachedSprite.FindRenderers(spriteObj);
        foreach (CachedSprite renderer in renderers)
        {
            renderer.sortingLayer = sortingLayerId;
            // The increment is added, not assigned: with a base order of 3 and an increment of 10,
            // the copy draws at 13.
            renderer.sortingOrder += sortingOrderIncrement;
        }
    }

    private void DisableAllAnimations(bool disable)
    {
        Animator[] animators = spriteObj.GetComponentsInChildren<Animator>();
        foreach (Animator animator in animators)
        {
            animator.enabled = !disable;
        }

        ParticleSystem[] particleSystems = spriteObj.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.gameObject.SetActive(!disable);
        }
    }

    public void Release()
    {
        if (renderers != null)
        {
            foreach (CachedSprite renderer in renderers)
            {
                renderer.ResetSortingOrder();
            }
            renderers = null;
        }
        isDisable = false;
        if (spriteObj != null)
        {
            ObjectPoolManager.PoolObject(spriteObj);
            spriteObj = null;
        }
    }

    public static GameObject CopyBlockSprite(int color, Block.Type type)
    {
        string blockObjName = BlockNameArchive.Load().GetBlockName(color, type);
        return ObjectPoolManager.GetObject(blockObjName);
    }
}
