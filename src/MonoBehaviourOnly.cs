/*
 * Empty component, added where a MonoBehaviour is needed only to host invoked callbacks.
 */
using UnityEngine;

public class MonoBehaviourOnly : MonoBehaviour
{

}
