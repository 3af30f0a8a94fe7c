using UnityEngine;

/// <summary>
/// Each curve returns startValue at t = 0 and reaches startValue + displacementValue at t = 1. The
/// exponential curves only come within 1/1024 of those ends.
/// </summary>
public static class Easing
{
    /// <summary>
    /// 線形補間
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float linear(float t, float startValue, float displacementValue)
    {
        // Out-of-range progress is clamped, so the result holds the value at 0 or 1 instead of
        // extrapolating.
        t = Mathf.Clamp01(t);

        return displacementValue * t + startValue;
    }

    /// <summary>
    /// 二次関数補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quadraticIn(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        return displacementValue * t * t + startValue;
    }

    /// <summary>
    /// 二次関数補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quadraticOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        return -displacementValue * t * (t - 2) + startValue;
    }

    /// <summary>
    /// 二次関数補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quadraticInOut(float t, float startValue, float displacementValue)
    {
        // Doubling t splits the curve into two halves. t < 1 covers the first half, which ends at
        // startValue + displacementValue / 2.
        t = Mathf.Clamp01(t) * 2;

        if (t < 1)
            return displacementValue / 2 * t * t + startValue;

        // Rebases the second half to start at 0. For example, input 0.75 gives t = 0.5 and -d/2 *
        // (0.5 * -1.5 - 1) = 0.875d.
        t--;

        return -displacementValue / 2 * (t * (t - 2) - 1) + startValue;
    }

    /// <summary>
    /// 三次関数補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float cubicIn(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        return displacementValue * t * t * t + startValue;
    }

    /// <summary>
    /// 三次関数補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float cubicOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // Shifting t into [-1, 0] makes t^3 + 1 rise from 0 to 1, which mirrors cubicIn. For
        // example, t = 0.5 gives 0.875 of displacement.
        t--;

        return displacementValue * (t * t * t + 1) + startValue;
    }

    /// <summary>
    /// 三次関数補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float cubicInOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t) * 2;

        if (t < 1)
            return displacementValue / 2 * t * t * t + startValue;

        // After this t lies in [-1, 0], and the second half runs from d/2 to d. For example, input
        // 0.75 gives t = -0.5 and d/2 * (-0.125 + 2) = 0.9375d.
        t -= 2;

        return displacementValue / 2 * (t * t * t + 2) + startValue;
    }

    /// <summary>
    /// 四次関数補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quarticIn(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        return displacementValue * t * t * t * t + startValue;
    }

    /// <summary>
    /// 四次関数補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quarticOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // t^4 stays non-negative on [-1, 0], so the sign is flipped. For example, t = 0.5 gives
        // -(0.0625 - 1) = 0.9375.
        t--;

        return -displacementValue * (t * t * t * t - 1) + startValue;
    }

    /// <summary>
    /// 四次関数補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quarticInOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t) * 2;

        if (t < 1)
            return displacementValue / 2 * t * t * t * t + startValue;

        // The even power again needs the negated form, unlike the cubic and quintic versions.
        t -= 2;

        return -displacementValue / 2 * (t * t * t * t - 2) + startValue;
    }

    /// <summary>
    /// 五次関数補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quinticIn(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        return displacementValue * t * t * t * t * t + startValue;
    }

    /// <summary>
    /// 五次関数補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quinticOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // The odd power keeps the sign of the shifted t, so t^5 + 1 rises from 0 to 1 as in
        // cubicOut.
        t--;

        return displacementValue * (t * t * t * t * t + 1) + startValue;
    }

    /// <summary>
    /// 五次関数補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float quinticInOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t) * 2;

        if (t < 1)
            return displacementValue / 2 * t * t * t * t * t + startValue;

        t -= 2;

        return displacementValue / 2 * (t * t * t * t * t + 2) + startValue;
    }

    /// <summary>
    /// 正弦曲線補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float sinusoidalIn(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // Over a quarter turn cos falls from 1 to 0, so d - d*cos rises from 0 to d. For example,
        // t = 0.5 gives about 0.293 of displacement.
        return -displacementValue * Mathf.Cos(t * (Mathf.PI / 2)) + displacementValue + startValue;
    }

    /// <summary>
    /// 正弦曲線補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float sinusoidalOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        return displacementValue * Mathf.Sin(t * (Mathf.PI / 2)) + startValue;
    }

    /// <summary>
    /// 正弦曲線補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float sinusoidalInOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // Over a half turn cos falls from 1 to -1, so the curve is symmetric about t = 0.5, where
        // it gives exactly half.
        return -displacementValue / 2 * (Mathf.Cos(Mathf.PI * t) - 1) + startValue;
    }

    /// <summary>
    /// 指数関数補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float exponentialIn(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // 2^(10(t-1)) equals 1 only at t = 1. For example, t = 0.5 gives 1/32 of displacement.
        return displacementValue * Mathf.Pow(2, 10 * (t - 1)) + startValue;
    }

    /// <summary>
    /// 指数関数補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float exponentialOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // For example, t = 0.5 gives 1 - 1/32 = 0.96875 of displacement.
        return displacementValue * (-Mathf.Pow(2, -10 * t) + 1) + startValue;
    }

    /// <summary>
    /// 指数関数補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float exponentialInOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t) * 2;

        if (t < 1)
            return displacementValue / 2 * Mathf.Pow(2, 10 * (t - 1)) + startValue;

        t--;

        // Here t is in [0, 1], so the bracket climbs from 1 to about 2 and the result climbs from
        // d/2 toward d.
        return displacementValue / 2 * (-Mathf.Pow(2, -10 * t) + 2) + startValue;
    }

    /// <summary>
    /// 円弧関数補間(ゆっくり始まる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float circularIn(float t, float startValue, float displacementValue)
    {
        // Clamping keeps 1 - t*t within [0, 1], so Sqrt never gets a negative argument.
        t = Mathf.Clamp01(t);

        // This traces a quarter circle. For example, t = 0.5 gives 1 - sqrt(0.75), about 0.134 of
        // displacement.
        return -displacementValue * (Mathf.Sqrt(1 - t * t) - 1) + startValue;
    }

    /// <summary>
    /// 円弧関数補間(ゆっくり終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float circularOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t);

        // With t in [-1, 0], sqrt(1 - t*t) rises from 0 to 1. For example, input 0.5 gives about
        // 0.866.
        t--;

        return displacementValue * Mathf.Sqrt(1 - t * t) + startValue;
    }

    /// <summary>
    /// 円弧関数補間(ゆっくり始まって終わる)
    /// </summary>
    /// <param name="t">tの変化量 [0～1]</param>
    /// <param name="startValue">Render.Material._TimeTのstart値</param>
    /// <param name="displacementValue">Render.Material._TimeTの差分</param>
    public static float circularInOut(float t, float startValue, float displacementValue)
    {
        t = Mathf.Clamp01(t) * 2;

        if (t < 1)
            return -displacementValue / 2 * (Mathf.Sqrt(1 - t * t) - 1) + startValue;

        // After this t lies in [-1, 0], so the second half starts at d/2 and ends at d.
        t -= 2;

        return displacementValue / 2 * (Mathf.Sqrt(1 - t * t) + 1) + startValue;
    }
}
