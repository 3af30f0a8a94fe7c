/*
 * Sums real time and a call count for one id across paired Start and Stop calls.
 */
using UnityEngine;

internal class ProfilerRecording
{
    private int count;
    private float startTime;
    private float accumulatedTime;
    private bool started;

    public string id;

    public ProfilerRecording(string id)
    {
        this.id = id;
    }

    public void Start()
    {
        // Count rises on every Start. A second Start without a Stop resets startTime, so the open
        // interval is lost.
        if (started)
            BalanceError();
        ++count;

        started = true;
        startTime = Time.realtimeSinceStartup;
    }

    public void Stop()
    {
        float endTime = Time.realtimeSinceStartup;

        if (!started)
            BalanceError();

        started = false;

        // Example: a Start at 2.0 s and a Stop at 2.5 s add 0.5 to Seconds.
        float delta = endTime - startTime;

        accumulatedTime += delta;
    }

    public void Reset()
    {
        accumulatedTime = 0.0f;
        count = 0;
        started = false;
    }

    private void BalanceError()
    {
    }

    public float Seconds { get { return accumulatedTime; } }
    public int Count { get { return count; } }
}
