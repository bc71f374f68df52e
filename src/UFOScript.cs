/*
 * Flies a UFO to the Earth and circles it for a random lifetime, alternating walks with pauses
 * that mark humans in its line of sight, then flies away. Each coroutine starts the next one.
 * Update destroys the object once it leaves the camera view after being seen, or once it is more
 * than 50 units from the Earth, and that is what ends the endless leaving loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOScript : MonoBehaviour
{
    [SerializeField]
    private float p_mySpeed;

    [SerializeField]
    private float p_myDistance;

    [SerializeField]
    private float p_myWalkTime;

    [SerializeField]
    private float p_myWaitTime;

    [SerializeField]
    private float p_myLifeTime;

    [SerializeField]
    private AudioSource p_myAudioSource;

    private GameObject p_myEarth;

    private bool canDestroy = false;
    // Use this for initialization
    void Start()
    {
        // The serialized source is replaced by the sixth child of the Sound-tagged object.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(5).GetComponent<AudioSource>();
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        StartCoroutine(ApproachEarth());
    }

    // Update is called once per frame
    void Update()
    {
        // canDestroy keeps a UFO that spawns off-screen from being removed before it is first
        // seen.
        if (GetComponent<Renderer>().isVisible)
            canDestroy = true;
        else if (canDestroy)
            Destroy(gameObject);

        if(Vector3.Distance( p_myEarth.transform.position , transform.position) > 50)
            Destroy(gameObject);
    }


    IEnumerator ApproachEarth()
    {
        float distance;
        do
        {

            // Distance is measured before each step, so the UFO takes one more step after reaching
            // range.
            distance = Vector3.Distance(transform.position, p_myEarth.transform.position);
            transform.LookAt(p_myEarth.transform.position);
            transform.position += transform.forward * p_mySpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        while (distance > p_myDistance);
        StartCoroutine(IAUFO());
    }

    IEnumerator IAUFO()
    {
        // Walks and waits both draw down this timer, but it is checked only between cycles, so a
        // phase already under way always finishes.
        float timer = RandomManager.getFloatRandom(p_myLifeTime);


        while (timer > 0)
        {
            float walkTime = RandomManager.getFloatRandom(p_myWalkTime);
            float direction = RandomManager.getIntRandom(0, 360);
            while (walkTime > 0)
            {
                transform.LookAt(p_myEarth.transform.position);
                // Each frame the UFO is placed p_myDistance from the world origin, opposite its
                // facing, then rolled by the random angle and nudged sideways so that it circles.
                transform.position = transform.forward * -p_myDistance;
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, direction);
                transform.position += transform.right * p_mySpeed * Time.deltaTime;
                timer -= Time.deltaTime;
                walkTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            float waitTime = RandomManager.getFloatRandom(p_myWaitTime);
            while(waitTime>0)
            {
                RaycastHit hit;
                // Changing only the z roll keeps the forward axis, so the ray follows the facing
                // set by LookAt.
                if (Physics.Raycast(transform.position, transform.forward, out hit))
                {
                    if (hit.collider.tag == "Human")
                    {
                        hit.collider.GetComponent<HumanScript>().setUfo(gameObject);
                    }
                }
                timer -= Time.deltaTime;
                waitTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        StartCoroutine(LeaveEarth());
    }

    IEnumerator LeaveEarth()
    {
        transform.LookAt(p_myEarth.transform.position);
        // A point one unit behind the UFO, away from the Earth, becomes its new facing.
        Vector3 pos = transform.position + transform.forward * -1;
        transform.LookAt(pos);
        for(; ; )
        {
            
            transform.position += transform.forward * p_mySpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
