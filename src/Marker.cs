using UnityEngine;

/// <summary>
/// Short-lived marker that removes itself after 10 frames, so its lifetime depends on the frame
/// rate.
/// </summary>
public class Marker : MonoBehaviour
{
    private float frameCounter;
    // Start is called before the first frame update
    void Start()
    {

        this.gameObject.GetComponent<Renderer>().material.color = Color.black;
    }

    // Update is called once per frame
    void Update()
    {
        frameCounter++;
        if (frameCounter >= 10)
        {
            Destroy(this.gameObject);
        }
    }
}
