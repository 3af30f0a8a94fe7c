/*
 * Static helpers for creating and resetting transforms and for building Vector3 values from one to
 * three axis components. None of them keep state, so they can be called in any order.
 */
using UnityEngine;

public class GameObjectHelper  {
    public static GameObject GetEmptyObject(string name = "empty")
    {
        GameObject child = new GameObject(name);
        child.transform.localPosition=Vector3.zero;
        child.transform.localRotation=Quaternion.identity;
        return child;
    }
    public static void SetScaleDefault(Transform target)
    {
        target.localScale = new Vector3(1, 1, 1);
    }

    public static void SetRotationZero(Transform target)
    {
        target.localRotation = Quaternion.identity;
    }

    public static void SetPositionZero(Transform target)
    {
        target.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Local scale is left untouched; call SetScaleDefault separately for that.
    /// </summary>
    public static void SetRotationNPostionZero(Transform target)
    {
        SetPositionZero(target);
        SetRotationZero(target);
    }
    /// <summary>
    /// Copies the parent's layer to the child object only, not to its descendants, and then
    /// reparents. Assigning Transform.parent keeps the world pose, so follow with
    /// SetRotationNPostionZero to snap the child onto the parent.
    /// </summary>
    public static void SetParent(Transform parent, Transform child)
    {
        child.gameObject.layer = parent.gameObject.layer;
        child.parent = parent;
    }
    public static Vector3 X(float x)
    {
        return Vector3.right * x;
    }

    public static Vector3 Y(float y)
    {
        return Vector3.up * y;
    }

    public static Vector3 Z(float z)
    {
        return Vector3.forward * z;
    }

    public static Vector3 XY(float x, float y)
    {
        return new Vector3(x, y, 0);
    }

    public static Vector3 XZ(float x, float z)
    {
        return new Vector3(x, 0, z);
    }

    public static Vector3 YZ(float y, float z)
    {
        return new Vector3(0, y, z);
    }

    public static Vector3 XYZ(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }
}
