/*
 * Keeps inactive GameObjects in per-resource-path lists so they can be handed out again instead of
 * being loaded anew. GetObject pops from a list or creates an object through the asset bundle
 * manager. PoolObject deactivates an object, parents it under a shared root and files it by the
 * path recorded on its PoolableObjectProperty. ReserveObject pre-fills lists, Reset empties
 * everything, and the road-object coroutine swaps in a fresh dictionary, carries over the lists
 * still requested, then destroys or keeps the rest. All state is static, so every caller shares
 * one pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ObjectPoolManager {
    /// <summary>
    /// Parent for all pooled objects; while it is null, PoolObject destroys objects instead of
    /// storing them, so Reset must have created it first.
    /// </summary>
    static public Transform pooledObjectRoot;
    /// <summary>
    /// The key is the resource path; each list holds deactivated instances, newest at the tail.
    /// </summary>
    static Dictionary<string, LinkedList<GameObject>> pool = new Dictionary<string, LinkedList<GameObject>>();

    static private void CreateRoot() {
        GameObject gameObject = GameObject.Find("Pooled Objects");
        if (gameObject == null) {
            GameObject pooledObjectRootObject = new GameObject("Pooled Objects");
            pooledObjectRoot = pooledObjectRootObject.transform;
        }
        else {
            pooledObjectRoot = gameObject.transform;
        }
    }

    static public void Reset() {
        foreach (KeyValuePair<string, LinkedList<GameObject>> keyValue in pool) {
            LinkedList<GameObject> objectList = keyValue.Value;

            while (objectList.Count > 0) {
                GameObject.Destroy(objectList.First.Value);
                objectList.RemoveFirst();
            }
        }

        pool.Clear();

        if (pooledObjectRoot == null) {
            CreateRoot();
        }

        Transform deactivatedObjectRootTransform = pooledObjectRoot;
        // Destroy is deferred to the end of the frame, so childCount stays fixed and
        // GetChild(index) visits every child once.
        for (int index = 0; index < deactivatedObjectRootTransform.childCount; index++) {
            GameObject.Destroy(deactivatedObjectRootTransform.GetChild(index).gameObject);
        }

        Resources.UnloadUnusedAssets();
    }

    static public Coroutine ResetAndReserveRoadObjects(MonoBehaviour objectForCoroutine, IEnumerator<string> reserveRoadObjects) {
        return objectForCoroutine.StartCoroutine(ResetAndReserveRoadObjects(reserveRoadObjects));
    }

	static IEnumerator ResetAndReserveRoadObjects(IEnumerator<string> reserveRoadObjects) {
        // The live pool is swapped for an empty one first, so only paths named by the enumerator
        // enter it before the leftovers are sorted.
        Dictionary<string, LinkedList<GameObject>> oldPool = pool;
        pool = new Dictionary<string, LinkedList<GameObject>>();

        IEnumerator reserveProcess = ReserveObjectFromOldPool(oldPool, reserveRoadObjects);
        while (reserveProcess.MoveNext()) {
            yield return reserveProcess.Current;
        }

        ReleaseDoesntUseObjects(oldPool);
        oldPool.Clear();
        yield return null;
    }

    static IEnumerator ReserveObjectFromOldPool(Dictionary<string, LinkedList<GameObject>> oldPool, IEnumerator<string> reserveRoadObjects) {
        // Counts only fresh instantiations; recycled lists cost nothing and never trigger a yield.
        int numHaveReserved = 0;
        while (reserveRoadObjects.MoveNext()) {
            string resourcePath = reserveRoadObjects.Current;
            LinkedList<GameObject> recyclableRoadObjects = null;
            oldPool.TryGetValue(resourcePath, out recyclableRoadObjects);
            if (recyclableRoadObjects != null) {
                pool[resourcePath] = recyclableRoadObjects;
                oldPool.Remove(resourcePath);
            }
            else {
                ReserveObject(resourcePath);
                numHaveReserved++;
            }

            // Deactivated object thresholds count for one cycle
            if (numHaveReserved > 10) {
                // After the eleventh new instantiation (count above 10) the work pauses one frame,
                // spreading the loading over several frames.
                yield return null;
                numHaveReserved = 0;
            }
        }
    }

    static private void ReleaseDoesntUseObjects(Dictionary<string, LinkedList<GameObject>> oldPool) {
        foreach (KeyValuePair<string, LinkedList<GameObject>> keyValue in oldPool) {
            // Unrequested lists whose path contains "Obstacle/" or "Item/" are destroyed; every
            // other leftover list goes back into the new pool under its key.
            bool isSinglePhysicsUnit = (keyValue.Key.Contains("Obstacle/") || keyValue.Key.Contains("Item/"));
            if (isSinglePhysicsUnit) {
                foreach (GameObject deactivatedObject in keyValue.Value) {
                    GameObject.DestroyObject(deactivatedObject);
                }
            }
            else {
                pool[keyValue.Key] = keyValue.Value;
            }
        }
    }

    static public void ReserveObject(string resourceFilePath, int numberOfItems = 1) {
        int numExistingObject = GetNumOfObject(resourceFilePath);
        // Only tops up: asking for 3 with 1 pooled instantiates 2, and a zero or negative
        // difference instantiates nothing.
        int numToInstantiate = numberOfItems - numExistingObject;

        for (int i = 0; i < numToInstantiate; i++) {
            GameObject gameObject = Instantiate(resourceFilePath);
            PoolObject(gameObject);
        }
    }

    static private int GetNumOfObject(string resourceFilePath) {
        if (!pool.ContainsKey(resourceFilePath)) {
            return 0;
        }
        return pool[resourceFilePath].Count;
    }

    static public GameObject GetObject(string resourceFilePath) {
        return GetObject(resourceFilePath, null, false);
    }
    static public GameObject GetObject(string resourceFilePath, bool onlyPooled) {
        return GetObject(resourceFilePath, null, onlyPooled);
    }
    static public GameObject GetObject(string resourceFilePath, Transform parent = null, bool onlyPooled = false) {
        GameObject resultObject = null;

        // A missing key and an empty list both count as a miss; with onlyPooled the caller gets
        // null instead of a new instance.
        if (!pool.ContainsKey(resourceFilePath) || pool[resourceFilePath].Count == 0) {
            if (onlyPooled) {
                return null;
            }
            else {
                // A freshly created object is returned as the asset bundle manager gives it,
                // without the activation and reparenting done for pooled ones.
                resultObject = Instantiate(resourceFilePath);
            }
        }
        else {
            // No allocate object nor erase object from head. In General, oldObject is in tail.
            resultObject = pool[resourceFilePath].Last.Value;
            pool[resourceFilePath].RemoveLast();
            resultObject.SetActive(true);

            // if you want char's transform.localPosition != (0, 0, 0) then you should examine below at char's controlor
            if (parent == null) {
                resultObject.transform.parent = null;
            }
            else {
                resultObject.transform.parent = parent;
            }
        }

        return resultObject;
    }

    static public void PoolObject(GameObject gameObject) {
        if (gameObject == null) {
            return;
        }

        PoolableObjectProperty poolableObjectProperty = gameObject.GetComponent<PoolableObjectProperty>();

        // Objects not created through Instantiate here lack the marker component and are destroyed
        // rather than pooled.
        if (poolableObjectProperty == null || pooledObjectRoot == null) {
            GameObject.Destroy(gameObject);
            return;
        }

        gameObject.SetActive(false);
        gameObject.transform.parent = pooledObjectRoot;

        string resourceKey = poolableObjectProperty.GetPooledResourceName();
        if (!pool.ContainsKey(resourceKey)) {
            pool.Add(resourceKey, new LinkedList<GameObject>());
        }
        // Appending at the tail pairs with GetObject taking from the tail, so the most recently
        // pooled instance is reused first.
        pool[resourceKey].AddLast(gameObject);
    }

    static private GameObject Instantiate(string resourceFilePath) {
		GameObject newObject = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(resourceFilePath, true, false);
        // The marker records the path so PoolObject later files the object under the same key
        // GetObject looks up.
        PoolableObjectProperty pooledObjectDefinition = newObject.AddComponent<PoolableObjectProperty>();
        pooledObjectDefinition.SetPooledResourceName(resourceFilePath);

        Vector3 scale = newObject.transform.localScale;
        // Only x is scaled, once at creation; recycled objects keep the adjusted scale and are not
        // scaled again.
        newObject.transform.localScale = new Vector3(scale.x * ScreenAdjustScale.GetScreenAdjustX(), scale.y, scale.z);
        return newObject;
    }
}
