using System;

/// <summary>
/// Marks a component whose GameObject must start inactive (popups, in-game inputs, the time gauge),
/// whatever state the scene was saved in; the object is shown later by its own code (Open,
/// SetActive). The scene loader deactivates these objects before their components wake; nothing in
/// the game's code reads the attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class ForceDeactivateGameObjectOnStartupAttribute : Attribute
{
}
