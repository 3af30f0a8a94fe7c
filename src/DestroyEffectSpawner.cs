/*
 * Turns block destruction, explosions and merges into delayed effects queued on the EffectManager.
 * Each spawn method registers a creator function with a start delay. Some methods fetch the pooled
 * object right away and only play it later; others fetch it inside the creator, so nothing leaves
 * the pool until the delay has passed. Template names come from fixed paths or from the
 * BlockNameArchive lookup loaded once in the static constructor.
 */
using UnityEngine;
using StaticData;
using System;

[RequireComponent(typeof(EffectManager))]
public class DestroyEffectSpawner : SingletonWithoutMono<DestroyEffectSpawner>
{
    static EffectManager manager;
    static readonly BlockNameArchiveReader archive;
    static readonly BlockTypeMask allowDefaultAnim;

    public const float explosionAnimLength = 0.25f;
    public const float specialDestroyLength = 0.3f;

    static DestroyEffectSpawner()
    {
        // Types in this mask (normal, liquorice and cookie) get their archive-named destroy
        // animation in SpawnDefault; every other type gets the special activation template, which
        // shows the block's own sprite.
        allowDefaultAnim = new BlockTypeMask(true,
            Block.Type.NORMAL,
            Block.Type.LIQUORICE,
            Block.Type.COOKIE);

        archive = BlockNameArchive.Load();

    }

    public void Reserve()
    {
        // Pre-fills the pool with one mixing object, two activation objects and twenty explosion
        // objects.
        ObjectPoolManager.ReserveObject("Templates/MixingAnim", 1);
        ObjectPoolManager.ReserveObject("Templates/SpecialBlockActivate", 2);
        ObjectPoolManager.ReserveObject("Templates/ExplosionBlockAnim", 20);
    }

    void Register(Func<EffectAnimation> anim, float startDelay)
    {
        // Looked up on first use, then kept in a static field shared by all calls.
        if (manager == null)
        {
            manager = GenericSingleton<EffectManager>.Instance;
        }
        manager.Register(anim, startDelay);
    }

    public void SpawnDefault(BoardCoordinate position, int color, Block.Type type, float startDelay = 0f)
    {
        if (allowDefaultAnim.DoesAllow(type))
        {
            string animName = archive.GetDestroyAnimName(color, type);
            SpawnDestroyAnim(position, animName, startDelay, Tile.Owner.Neutral);
        }
        else
        {
            SpawnSpecialDestroyAnim(position, color, type, false, startDelay, "Templates/SpecialBlockActivate");
        }
    }

    public float SpawnExplosionBlockAnim(BoardCoordinate position, int color, Block.Type type, float startDelay)
    {
        return SpawnSpecialDestroyAnim(position, color, type, true, startDelay, "Templates/ExplosionBlockAnim");
    }

    float SpawnSpecialDestroyAnim(BoardCoordinate position, int color, Block.Type type, bool isSurprise, float startDelay, string template)
    {
        float resultLength = 0f;
        // The object is taken from the pool and configured now, but kept inactive here.
        GameObject animObject = ObjectPoolManager.GetObject(template);
        animObject.transform.localPosition = position.ToWorld(true);
        animObject.SetActive(false);
        var effect = animObject.GetComponent<SequencedAnimWithBlockSprite>();
        if (effect != null)
        {
            effect.SetSprite(color, type, isSurprise);
            // The returned length lets callers time follow-up work. It stays 0 when the template
            // has no SequencedAnimWithBlockSprite; the registered creator then yields null, and
            // EffectManager drops that without playing anything.
            resultLength = effect.animLength;
        }
        Register(() => effect, startDelay);
        return resultLength;
    }

    public void SpawnExplosion(BoardCoordinate position, float startDelay, Tile.Owner owner)
    {
        SpawnDestroyAnim(position, "Templates/bomb_effect", startDelay, owner);
    }

    public void SpawnDestroyAnim(BoardCoordinate position, string template, float startDelay, Tile.Owner owner)
    {
        if(string.IsNullOrEmpty(template))
        {
            return;
        }
        // Nothing is fetched from the pool until EffectManager runs this creator after the start
        // delay.
        Func<EffectAnimation> creator = () => {
            GameObject animObject = ObjectPoolManager.GetObject(template);
            animObject.transform.localPosition = position.ToWorld(true);
            
            if (template.Equals("Templates/bomb_effect"))
            {
                BombAnim anim = animObject.GetComponent<BombAnim>();
                anim.SetEffect(owner);
            }

            return animObject.GetComponent<EffectAnimation>();
        };
        Register(creator, startDelay);
    }
    
    public void SpawnDefaultInDuration(BoardCoordinate position, int color, Block.Type type, float startAt, float untilAt)
    {
        string animName = archive.GetDestroyAnimName(color, type);
        Func<EffectAnimation> creator = () => {
            GameObject animObject = ObjectPoolManager.GetObject(animName);
            animObject.transform.position = position.ToWorld(true);
            
            SequencedDestroyAnim anim = animObject.GetComponent<SequencedDestroyAnim>();
            // For startAt 0.2 and untilAt 0.5, the animation begins after 0.2 seconds and is
            // stretched to last 0.3 seconds.
            anim.animLength = untilAt - startAt;
            return anim;
        };
        Register(creator, startAt);
    }

    public void SpawnMerge(BoardCoordinate from, BoardCoordinate to, int color, float startDelay)
    {
        string animName = archive.GetMergeAnim(color);
        GameObject animObject = ObjectPoolManager.GetObject(animName);
        animObject.transform.localPosition = from.ToWorld(true);
        animObject.SetActive(false);
        // Activation and Init(to) wait for the delay; until then the pooled object sits inactive
        // at the from position.
        Register(() => {
            animObject.SetActive(true);
            var anim = animObject.GetComponent<MergeAnim>();
            anim.Init(to);
            return anim;
        }, startDelay);
    }
}
