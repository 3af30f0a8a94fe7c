using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity can show and save the point in the inspector.
/// </summary>
[Serializable]
public class PointWithOrientation {

    // Accessible only to class variables!
    [SerializeField]
    private Vector3 position;

    [SerializeField]
    private Quaternion orientation;


    // Constructor
    public PointWithOrientation() {
        position = Vector3.zero;
        orientation = Quaternion.identity;
    }

    public PointWithOrientation(Vector3 _position, Quaternion _orientation) {
        position = _position;
        orientation = _orientation;
    }

    /// <summary>
    /// The Vector3 is read as Euler angles in degrees, not as a direction.
    /// </summary>
    public PointWithOrientation(Vector3 _position, Vector3 _orientation) {
        position = _position;
        SetOrientation(_orientation);
    }


    // Accessor for properties of member variables.
    public Vector3 GetPosition() {
        return position;
    }
    public Quaternion GetOrientation() {
        return orientation;
    }

    // Get transition directions which is spreaded by force.
    // In general, forces caused from Quaternion Directions mean Z axis's Directions.
    public Vector3 GetDirection(float power = 1.0f) {
        // unit Direction is (0, 0, 1) as start Direction in this game.
        // so in Quaternion, forward mean start Direction.
        return orientation * Vector3.forward * power;
    }

    public void SetPosition(Vector3 pos) {
        position = pos;
    }
    public void SetOrientation(Quaternion ori) {
        orientation = ori;
    }
    /// <summary>
    /// Angles are in degrees, as Quaternion.Euler expects.
    /// </summary>
    public void SetOrientation(Vector3 euler) {
        orientation = Quaternion.Euler(euler);
    }
}
