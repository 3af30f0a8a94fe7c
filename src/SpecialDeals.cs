using System;
using System.Collections.Generic;

/// <summary>
/// Shop deals listing the cards and slots on display, with their reset time.
/// </summary>
public interface SpecialDeals
{
    DateTime resetTime { get; }
    IList<CardOnDisplay> cards { get; }
    IList<CardOnDisplay> slots { get; }
}
