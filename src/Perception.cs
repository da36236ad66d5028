using UnityEngine;

/// <summary>
/// Widens this ring in x and z by the parent prey's perception, relative to the ring's rendered
/// size.
/// </summary>
public class Perception : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float xScale = this.gameObject.GetComponent<Renderer>().bounds.size.x;
        float zScale = this.gameObject.GetComponent<Renderer>().bounds.size.z;

        // Dividing by the current rendered width turns perception into a change of scale.
        this.transform.localScale += new Vector3(this.GetComponentInParent<Move>().perception/xScale,0, this.GetComponentInParent<Move>().perception/zScale);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
