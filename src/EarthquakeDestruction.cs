/*
 * Expands a blast sphere that kills humans and buildings on contact and destroys itself once its X
 * scale reaches p_myRadius.
 */
using UnityEngine;
using System.Collections;

public class EarthquakeDestruction : MonoBehaviour 
{
    [SerializeField]
    private float p_myRadius;

    [SerializeField]
    private float p_mySpeed;
	void Start () 
    {
	    StartCoroutine(Explosion());
	}
    IEnumerator Explosion()
    {
        while(transform.localScale.x < p_myRadius)
        {
            // Growth is geometric: speed 2 at 60 fps multiplies the scale by about 1.033 per
            // frame. A zero starting scale or a non-positive speed never reaches the radius.
            transform.localScale *= 1+ p_mySpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Human")
        {
            collision.gameObject.GetComponent<HumanScript>().Death();
        }
        else if (collision.gameObject.tag == "Building")
        {
            collision.gameObject.GetComponent<BuildingScript>().Death();
        }
    }
}
