using UnityEngine;

// this class is a signal to make sure that the object can be reused.
public class PoolableObjectProperty : MonoBehaviour {
    public string pooledResourceName;

    /// <summary>
    /// The name is the pool key, so it must equal the path used to request the object.
    /// </summary>
    public void SetPooledResourceName(string pooledResourceName) {
        this.pooledResourceName = pooledResourceName;
    }

    public string GetPooledResourceName() {
        return pooledResourceName;
    }
}
