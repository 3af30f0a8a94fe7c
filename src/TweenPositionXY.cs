/*
 * Position tween in which x and y each follow their own curve.
 */
using UnityEngine;

public class TweenPositionXY : TweenPosition
{
    public AnimationCurve xCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve yCurve = AnimationCurve.Linear(0, 0, 1, 1);

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Vector3 newValue = new Vector3();

        newValue.x = Evaluate(xCurve, factor, from.x, to.x);
        newValue.y = Evaluate(yCurve, factor, from.y, to.y);
        newValue.z = Evaluate(null, factor, from.z, to.z);

        value = newValue;
    }

    float Evaluate(AnimationCurve curve, float factor, float from, float to)
    {
        // The curve turns the tween factor into a blend weight; z passes no curve and blends
        // linearly. With from.x 0, to.x 100 and weight 0.25, x becomes 25. Weights outside 0 to 1
        // overshoot.
        float weight = (curve == null) ? factor : curve.Evaluate(factor);
        return from * (1 - weight) + to * weight;
    }
}
