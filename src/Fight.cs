using UnityEngine;

/// <summary>
/// Its collision handler checks for prey but does nothing with the result, so it has no effect on
/// fights.
/// </summary>
public class Fight : MonoBehaviour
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
        if (collision.gameObject.CompareTag("Animal"))
        {

        }
    }
}
