/*
 * Tints this object's renderer with the configured colour at start, on its own material instance.
 */
using UnityEngine;

public class ColorMaterial : MonoBehaviour 
{
    [SerializeField]
    private Color p_myColor;

	void Start () 
    {
        GetComponent<Renderer>().material.color = p_myColor;
	}
}
