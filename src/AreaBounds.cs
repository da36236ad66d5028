using UnityEngine;

/// <summary>
/// Attached to no behaviour; both lifecycle methods are empty, so adding it to an object changes
/// nothing.
/// </summary>
public class AreaBounds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
