/*
 * Shows the application version, prefixed with "ver. ", in the attached label.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TestBuildVersionLabel : MonoBehaviour
{
    void Awake()
    {
        var label = GetComponent<UILabel>();
        label.text = "ver. " + Application.version;
    }
}
