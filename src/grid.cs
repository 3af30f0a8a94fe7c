using UnityEngine;

public class grid : MonoBehaviour
{
    /// <summary>
    /// Unity creates components itself, so set-up belongs in Start rather than in this constructor.
    /// </summary>
    public grid()
    {
    }
    void Start()
    {
        
    }


    // Update is called once per frame
    void Update()
    {
      
    }
}
