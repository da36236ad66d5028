using UnityEngine;

public class Food : MonoBehaviour
{

    public float foodLevel;
    // Start is called before the first frame update
    void Start()
    {
        // Colours only this instance's material copy, so the green tint does not leak into the
        // shared asset.
        this.gameObject.GetComponent<Renderer>().material.color = Color.green;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
