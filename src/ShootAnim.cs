/*
 * Moves a pooled projectile from a start cell to a destination along an arc, turns it to face the
 * direction of travel, and returns it to the pool when the move ends. The first constructor takes
 * the projectile from the pool by path and places it before passing it to the second.
 */
using UnityEngine;

public class ShootAnim : MoveAnim
{
    GameObject projectile;

    public ShootAnim(BoardCoordinate startPosition,
                     string projectileName,
                     BoardCoordinate destination,
                     float duration)
                     : this(CreateProjectile(startPosition, projectileName), destination, duration)
    {
    }

    public ShootAnim(GameObject projectile,
                     BoardCoordinate destination,
                     float duration)
                     : base(projectile.transform, destination, duration, false)
	{
        this.projectile = projectile;
	}

    static GameObject CreateProjectile(BoardCoordinate startPosition, string projectilePath)
    {
        GameObject projectile = ObjectPoolManager.GetObject(projectilePath);
        projectile.transform.localPosition = startPosition.ToWorld();
        return projectile;
    }

    protected override void OnInterpolate(float value)
    {
        base.OnInterpolate(value);

        AddHeight(value);
        LookForward();
    }

    void AddHeight(float value)
    {
        var pos = target.localPosition;
        // Height follows sin(value·π): z is 0 at both ends and -3 at the midpoint, where value is
        // 0.5.
        pos.z = Mathf.Lerp(0, -3, Mathf.Sin(value * Mathf.PI));
        target.localPosition = pos;
    }

    void LookForward()
    {
        target.up = end - start;
    }

    protected override void OnEnd()
    {
        ObjectPoolManager.PoolObject(projectile);
    }
}
