/*
 * Looks up the name strings for a block's sprite, destroy animation, projectile and merge
 * animation by color and type, and supplies fixed names for the bird and butterfly animations;
 * numColors gives the number of colors.
 */
using System;



public interface BlockNameArchiveReader
{
    int numColors { get; }

    string GetBlockName(int color, Block.Type type);

    string GetDestroyAnimName(int color, Block.Type type);

    string GetMergeAnim(int color);

    string GetProjectile(int color, Block.Type type);

    string GetRedBirdAnim();

    string GetBlueBirdAnim();

    string GetBlueBirdIsAnim();

    string GetButterflyAnim();
}
