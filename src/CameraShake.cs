/*
 * Shakes every camera once when this component starts. After an optional delay, each frame moves
 * the cameras by a random offset scaled by curve and amount, and at the end it puts them back at
 * the positions captured at start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float delay = 0;
    public float duration = 0.2f;
    public float amount = 0.1f;
    public AnimationCurve curve = AnimationCurve.Linear(0, 1, 1, 0);

    IEnumerator Start()
    {
        // Positions are captured before the delay, so each offset is applied to where the cameras
        // stood when the shake began and offsets do not build up from frame to frame.
        var cameras = Array.ConvertAll(Camera.allCameras, camera => new CachedCamera(camera));
        
        if(delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        var it = Util.InterpolateTime(duration);
        while(it.MoveNext()) {
            var offset = UnityEngine.Random.insideUnitSphere * curve.Evaluate(it.Current) * amount;
            SetOffset(cameras, offset);
            yield return null;
        }
        SetOffset(cameras, Vector3.zero);
    }

    static void SetOffset(IList<CachedCamera> cameras, Vector3 offset)
    {
        for (int i = 0; i < cameras.Count; i++)
        {
            CachedCamera camera = cameras[i];
            camera.offset = offset;
            cameras[i] = camera;
        }
    }

    struct CachedCamera
    {
        readonly Transform transform;
        readonly Vector3 originalPosition;

        public CachedCamera(Camera camera)
        {
            transform = camera.transform;
            originalPosition = transform.position;
        }

        /// <summary>
        /// The setter only moves the cached transform, to the original position plus the given
        /// value.
        /// </summary>
        public Vector3 offset {
            set {
                transform.position = (originalPosition + value);
            }
        }
    }
}
