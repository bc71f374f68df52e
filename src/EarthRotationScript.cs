/*
 * Spins the object about world Y at p_myRotationSpeed degrees per second.
 */
using UnityEngine;

public class EarthRotationScript : MonoBehaviour
{
    [SerializeField]
    float p_myRotationSpeed;

    void Update()
    {
        transform.eulerAngles += new Vector3(0, p_myRotationSpeed * Time.deltaTime, 0);   
    }
}
