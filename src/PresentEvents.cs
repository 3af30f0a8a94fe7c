/*
 * Serializable UnityEvent types, one for each payload shape, so presenters can be wired in the
 * inspector. Unity serializes concrete event subclasses, not the generic types themselves.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

#region Unit type
[Serializable]
public class PresentEvent : UnityEvent{};

[Serializable]
public class PresentIntValue : UnityEvent<int>{};

[Serializable]
public class PresentStringValue : UnityEvent<string>{};

/// <summary>
/// Passes two floats, as current and max in SetBar.
/// </summary>
[Serializable]
public class PresentRatioValue : UnityEvent<float, float> {};

[Serializable]
public class PresentTimeSpanValue : UnityEvent<TimeSpan> {};

[Serializable]
public class ToggleEvent : UnityEvent<bool>{};
#endregion

#region Unity type
[Serializable]
public class PresentSprite : UnityEvent<Sprite>{};
#endregion
