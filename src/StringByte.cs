using UnityEngine;

/// <summary>
/// Empty MonoBehaviour that can still be attached in scenes.
/// </summary>
public class StringByte : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
