/*
 * Turns the object once, at start, to face the Earth-tagged object.
 */
using UnityEngine;

public class _TestScript : MonoBehaviour
{

    private GameObject p_myEarth;
    // Use this for initialization
    void Start()
    {
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        transform.LookAt(p_myEarth.transform.position);
    }
}
