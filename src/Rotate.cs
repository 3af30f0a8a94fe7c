using UnityEngine;

/// <summary>
/// Spins the object about its Y axis at 100 degrees per second.
/// </summary>
public class Rotate : MonoBehaviour {
	private Vector3 angle;
	// Use this for initialization
	void Start () {
		// Keeps the starting X and Z angles so only Y changes each frame.
		angle = this.transform.eulerAngles;
	}

	// Update is called once per frame
	void Update () {
		angle.y += Time.deltaTime * 100;
		this.transform.eulerAngles = angle;
	}
}
