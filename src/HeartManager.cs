/*
 * Counts hearts that regenerate one every 20 minutes while fewer than five are held, with a store
 * cap of 100. Each public method first calls UpdateNumOfHearts, which credits hearts for the time
 * passed since generationStartTime. UseHeart restarts that timer whenever spending drops the count
 * from five or more to below five.
 */
using System;
using UnityEngine;

public class HeartManager : SingletonWithoutMono<HeartManager> {
    private int currentNumOfHearts;

    private readonly TimeSpan GENERATION_INTERVAL = new TimeSpan(0, 20, 0);
    public readonly int MAX_NUM_OF_HEART_TO_GENERATE = 5;
    public readonly int MAX_SIZE_TO_STORE = 100;

    private DateTime generationStartTime
    {
        get; set;
    }
    
    public void SetNumOfHearts(int numToSet) {
        UpdateNumOfHearts();

        if (numToSet > currentNumOfHearts)
            currentNumOfHearts = Mathf.Min(numToSet, MAX_SIZE_TO_STORE);
        else {
            // Lowering the count spends the difference, so the regeneration timer is handled the
            // same way as for an ordinary use.
            var remainedNum = currentNumOfHearts - numToSet;
            UseHeart(remainedNum);
        }
    }
    
    public void IncreaseHeart(uint numToIncrease) {
        UpdateNumOfHearts();
        currentNumOfHearts = Mathf.Min(((int) numToIncrease) + currentNumOfHearts, MAX_SIZE_TO_STORE);
    }
    
    public bool UseHeart(int numToUse = 1) {
        UpdateNumOfHearts();
        
        if (currentNumOfHearts < numToUse) {
            return false;
        }
        else {
            if (currentNumOfHearts >= MAX_NUM_OF_HEART_TO_GENERATE && currentNumOfHearts - numToUse < MAX_NUM_OF_HEART_TO_GENERATE)
                generationStartTime = DateTime.Now;
            
            currentNumOfHearts -= numToUse;
            return true;
        }
    }
    
    public int GetCurrentNumOfHearts() {
        UpdateNumOfHearts();
        
        return currentNumOfHearts;
    } 
    
    public double GetRemainedTimeToGenerate() {
        return UpdateNumOfHearts();
    }
    
    /// <summary>
    /// Returns -1 when no generation runs, and otherwise the seconds left until the next heart. If
    /// the timer started at 12:00 and is read at 12:45, the loop credits two hearts, moves the
    /// start to 12:40 and returns 900. The loop also stops once five hearts are held.
    /// </summary>
    private double UpdateNumOfHearts() {
        if(!IsGenerationEnable())
            return -1;
        
        var elapseTime = DateTime.Now - generationStartTime;
        var remainedTime = GENERATION_INTERVAL - elapseTime;
        
        while(remainedTime.TotalMinutes < 0 && IsGenerationEnable()) {
            generationStartTime += GENERATION_INTERVAL;
            remainedTime += GENERATION_INTERVAL;
            
            ++currentNumOfHearts;
        }
        
        return remainedTime.TotalSeconds;
    }

    private bool IsGenerationEnable() {
        return currentNumOfHearts < MAX_NUM_OF_HEART_TO_GENERATE;
    }
}
