using UnityEngine;

public class SunScript : MonoBehaviour
{

    [SerializeField]
    private float p_myRotationSpeed;

    // Update is called once per frame
    void Update ()
    {
        transform.eulerAngles += new Vector3(0, p_myRotationSpeed * Time.deltaTime, 0);
    }
}
