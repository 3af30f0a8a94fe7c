/*
 * Turns this object to face the main camera every frame, in LateUpdate, using the camera transform
 * cached at Start.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Transform billboardTransform;
    private Transform cameraTransform;

    private void Start()
    {
        billboardTransform = this.transform;
        if (Camera.main != null)
        {
            cameraTransform = Camera.main.transform;
        }
    }

    private void LateUpdate()
    {
        billboardTransform.LookAt(cameraTransform);
    }

}
