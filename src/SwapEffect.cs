/*
 * Pooled effect placed on a swapped block's tile. It shows one background chosen by swap index and
 * fades it in, while a scale tween pops a copy of the block sprite. When the tween finishes, the
 * sprite is released and the tween rewound so the object can be reused. Stop fades the background
 * out after a delay and returns the object to the pool.
 */
using System.Collections;
using UnityEngine;

public class SwapEffect : MonoBehaviour
{
    public GameObject[] backgrounds;
    TweenAlpha backgroundAlpha = null;

    public UITweener popTweener;
    public BlockSpriteForEffect sprite;
    public float appearDuration = .1f;

    public static SwapEffect Spawn(BlockLookup block, int swapIndex)
    {
        // Blocks without a tile return null, so callers must check the result before calling Stop.
        if (block == null || block.tile == null)
        {
            return null;
        }

        GameObject obj = ObjectPoolManager.GetObject("Templates/SwapEffect");
        var swap = obj.GetComponent<SwapEffect>();
        swap.Init(block, swapIndex);
        return swap;
    }

	void Reset()
	{
        popTweener = GetComponentInChildren<TweenScale>();
        sprite = GetComponentInChildren<BlockSpriteForEffect>();
	}

    private void Awake()
    {
        // Registered once in Awake, so reusing the object from the pool does not add the handler
        // again.
        EventDelegate.Add(popTweener.onFinished, RemoveSprite);
    }

    void Init(BlockLookup block, int swapIndex)
    {
        gameObject.SetActive(true);
        transform.position = block.tile.position.ToWorld();
        PlayBackgroundAnim(swapIndex);
        PlayPopBlockAnim(block);
    }

    void PlayBackgroundAnim(int colorIndex)
    {
        var bg = SetBackground(colorIndex);
        backgroundAlpha = SmoothAppear(bg, appearDuration);
    }

    GameObject SetBackground(int colorIndex)
    {
        if (backgrounds.IsNullOrEmpty())
        {
            return null;
        }

        // The index wraps: with three backgrounds, swap index 4 shows background 1.
        int index = colorIndex % backgrounds.Length;
        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].SetActive(i == index);
        }
        
        return backgrounds[index];
    }

    static TweenAlpha SmoothAppear(GameObject background, float duration)
    {
        var tween = UITweener.Begin<TweenAlpha>(background, duration);
        tween.from = 0f;
        tween.to = 1f;
        tween.PlayForward();
        return tween;
    }


    void PlayPopBlockAnim(BlockLookup block)
    {
        sprite.Set(block);
        popTweener.PlayForward();
    }

    void RemoveSprite()
    {
        sprite.Release();
        popTweener.ResetToBeginning();
    }

    public void Stop(float delay)
    {
        StartCoroutine(StopAux(delay));
    }

    IEnumerator StopAux(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (backgroundAlpha != null)
        {
            backgroundAlpha.PlayReverse();
            // Waits out the fade-out time before pooling, so the fade can be seen.
            yield return new WaitForSeconds(appearDuration);
        }

        ObjectPoolManager.PoolObject(gameObject);
    }
}
