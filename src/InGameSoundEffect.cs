/*
 * Plays and schedules sound effects. An instance plays one named clip when the effect manager runs
 * it. Reserve registers a named sound with a delay. Destroy picks a block-destruction sound from
 * the block type and whether the hit is a double one.
 */
using System.Collections;
using System.Collections.Generic;
using StaticData;

public class InGameSoundEffect : EffectAnimation
{
	/// <summary>
	/// Index 0 holds the single sound and index 1 the double; types with only one sound repeat it
	/// in both slots. Built by the static initializer, so SoundArchive.Instance is read when this
	/// class is first used.
	/// </summary>
	static Dictionary<Block.Type, string[]> destroySoundTable = new Dictionary<Block.Type, string[]>
	{
		{
			Block.Type.NORMAL,
			new string[] { SoundArchive.Instance.match, SoundArchive.Instance.match }
		},
		{
			Block.Type.STRIPE_H,
			new string[] { SoundArchive.Instance.beam, SoundArchive.Instance.beamDouble }
		},
		{
			Block.Type.STRIPE_V,
			new string[] { SoundArchive.Instance.beam, SoundArchive.Instance.beamDouble }
		},
		{
			Block.Type.WRAPPED,
			new string[] { SoundArchive.Instance.bomb, SoundArchive.Instance.bombDouble }
		},
		{
			Block.Type.UNWRAPPED,
			new string[] { SoundArchive.Instance.bomb, SoundArchive.Instance.bombDouble }
		},
		{
			Block.Type.MIRROR_BALL,
			new string[] { SoundArchive.Instance.petal, SoundArchive.Instance.petalDouble }
		},
		{
			Block.Type.PAINT_BALL,
			new string[] { SoundArchive.Instance.petal, SoundArchive.Instance.petalDouble }
		},
		{
			Block.Type.COOKIE,
			new string[] { SoundArchive.Instance.stoneBlock, SoundArchive.Instance.stoneBlock }
		},
		{
			Block.Type.LIQUORICE,
			new string[] { SoundArchive.Instance.woodBox, SoundArchive.Instance.woodBox }
		}
	};

	string assetName;

	public InGameSoundEffect(string assetName)
	{
		this.assetName = assetName;
	}

	public IEnumerator Play()
	{
		// The coroutine ends immediately after starting the sound and does not wait for it to
		// finish.
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(assetName, true);
		yield break;
	}

	public static void Reserve(string assetName, float delay = 0f)
	{
		GenericSingleton<EffectManager>.Instance.RegisterSoundEffect(assetName, delay);
	}

	public static void Destroy(Block.Type type, bool isDouble, float delay)
	{
		string destroySound = GetDestroySound(type, isDouble);
		GenericSingleton<EffectManager>.Instance.RegisterSoundEffect(destroySound, delay);
	}

	static string GetDestroySound(Block.Type type, bool isDouble)
	{
		string[] sounds;
		if (!destroySoundTable.TryGetValue(type, out sounds))
		{
			// Types missing from the table yield null, which Destroy still passes on to the effect
			// manager.
			return null;
		}

		// Example: WRAPPED with isDouble true selects bombDouble.
		return sounds[isDouble ? 1 : 0];
	}
}
