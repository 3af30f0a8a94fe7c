/*
 * Resizes a lobby menu entry's collider, dim sprite and arrow positions to one width.
 */
using UnityEngine;

public class LobbyMenuItem : MonoBehaviour
{
	public BoxCollider touchRange;

	public UISprite dimSprite;

	public Transform leftArrow;

	public Transform rightArrow;

	public void SetMenu(float width)
	{
		touchRange.size = new Vector3(width, touchRange.size.y, touchRange.size.z);
		dimSprite.width = (int)width;
		// Arrows sit 3 units outside each edge: width 200 places them at x = -103 and 103.
		leftArrow.localPosition = new Vector3(0f - (width * 0.5f + 3f), leftArrow.localPosition.y, leftArrow.localPosition.z);
		rightArrow.localPosition = new Vector3(width * 0.5f + 3f, rightArrow.localPosition.y, rightArrow.localPosition.z);
	}
}
