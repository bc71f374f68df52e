using UnityEngine;

/// <summary>
/// Turns a left click on the planet into the chosen power's effect at the clicked point.
/// </summary>
public class ControllerManager : MonoBehaviour
{
    public static ControllerManager instance;

    private Power p_myPower;

    void Awake()
    {
        instance = this;
    }

    public void setPower(Power power)
    {
        p_myPower = power;
        p_myPower.setActive();
    }

    void Update()
    {
        // Without a chosen power, or when the ray from the camera hits nothing, a click does
        // nothing.
        if (p_myPower != null && Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray.origin, ray.direction, out hit))
            {
                p_myPower.PowerEffect(hit.point);
            }
        }
    }
}
