using UnityEngine;

/// <summary>
/// Its collision handler is empty, so this component has no effect on eating.
/// </summary>
public class Eat : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    private void OnCollisionEnter(Collision collision)
    {

    }
    
}
