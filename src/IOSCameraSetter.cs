/*
 * Holds an inspector size, 10.5 by default, which Start never uses.
 */
using UnityEngine;

public class IOSCameraSetter : MonoBehaviour 
{
	public float setSize = 10.5f;

	void Start () 
	{
	}
}
