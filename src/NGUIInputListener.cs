/*
 * Receiver for NGUI press, drag-delta and key input events.
 */
using UnityEngine;

public interface NGUIInputListener
{
    void OnPress(bool pressed);
    void OnDrag(Vector2 delta);
    void OnKey(KeyCode key);
}
