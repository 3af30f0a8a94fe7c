using System;
using UnityEngine;

/// <summary>
/// Marks a string field that names a sound effect, for an editor drawer to list them. Nothing
/// reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SelectSoundEffectAttribute : PropertyAttribute
{
}

/// <summary>
/// Marks a string field that names a background music, for an editor drawer to list them. Nothing
/// reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SelectBGMAttribute : PropertyAttribute
{
}
