/*
 * Scrolls the shared material's main texture sideways over time, keeping the vertical offset it
 * had at start.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{

    [SerializeField]
    private float p_myScrollSpeed;

    private Vector2 p_mySavedOffset;

    // Use this for initialization
    void Start ()
    {
        p_mySavedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Repeat wraps into the range 0 to 1: a speed of 0.1 at 12 seconds gives 1.2, so x is 0.2.
        float x = Mathf.Repeat(Time.time * p_myScrollSpeed, 1);
        Vector2 offset = new Vector2(x, p_mySavedOffset.y);
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
    }
}
