/*
 * A wandering Cthulhu plays its sound and walks over the Earth's surface in random headings. It
 * kills any human or building it touches and destroys itself after a random lifetime from
 * getFloatRandom(p_myLifeTime).
 */
using UnityEngine;
using System.Collections;


public class CthulhuScript : MonoBehaviour
{
    [SerializeField]
    private float p_mySpeed;

    [SerializeField]
    private float p_myWalkTime;

    [SerializeField]
    private float p_myLifeTime;

    [SerializeField]
    private float p_myDistanceWithEarth;


    private float p_myTimer;
    private GameObject p_myEarth;

    [SerializeField]
    private AudioSource p_myAudioSource;

	void Start ()
    {
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(2).GetComponent<AudioSource>();
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        p_myTimer = RandomManager.getFloatRandom(p_myLifeTime);
        StartCoroutine(IACthulhu());
        StartCoroutine(LifeTime());
	}

    IEnumerator IACthulhu()
    {
        while(true)
        {
            float angle = RandomManager.getIntRandom(0, 360);
            float t = 0.0f;
            float tmax = RandomManager.getFloatRandom(p_myWalkTime);
            while(t < tmax)
            {
                transform.LookAt(p_myEarth.transform.position);
                // Re-projects onto a sphere of radius p_myDistanceWithEarth around the world
                // origin each frame, so the Earth is assumed to sit at the origin. The sideways
                // step below leaves the sphere only until the next frame.
                transform.position = transform.forward * -p_myDistanceWithEarth;
                // Keeps the pitch and yaw from LookAt and sets the roll to this leg's heading,
                // which turns transform.right into the walking direction.
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
                t += Time.deltaTime;
                transform.position += transform.right * p_mySpeed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(p_myTimer);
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
