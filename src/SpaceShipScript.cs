/*
 * Moves a ship toward the Earth once setIsPlaying turns it on. When the ship is close enough, it
 * drops pooled humans, attaches to the Earth, plays its sound and removes its own script.
 */
using UnityEngine;

public class SpaceShipScript : MonoBehaviour {

    private GameObject p_myEarth;

    [SerializeField]
    private float p_mySpeed;

    [SerializeField]
    private float p_myDistance;

    [SerializeField]
    private float p_myHumans;

    [SerializeField]
    private GameObject p_myHumanPrefab;

    [SerializeField]
    private AudioSource p_myAudioSource;

    private bool p_myIsPlaying;

    private BuildingScript p_myBuildingScript;

    public void setIsPlaying(bool value)
    {
        p_myIsPlaying = value;
    }

    // Use this for initialization
	void Start ()
	{
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        transform.LookAt(p_myEarth.transform.position);
        p_myBuildingScript = GetComponent<BuildingScript>();
        // The building behaviour stays off until landing, and then comes on only in infinity mode.
        p_myBuildingScript.enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(p_myIsPlaying)
        {
            float distance = Vector3.Distance(transform.position, p_myEarth.transform.position);

            if (distance> p_myDistance)
            {
                // Each frame the ship covers a fixed fraction of the remaining gap: a speed of 0.5
                // at 0.02 seconds covers 1%, so it slows as it nears.
                transform.position = Vector3.Lerp(transform.position, p_myEarth.transform.position 
                    , p_mySpeed * Time.deltaTime);
            }else
            {
                // p_myHumans is a float, so a value of 2.5 spawns three humans (i = 0, 1, 2).
                for(int i=0; i < p_myHumans;i++)
                {
                    GameObject obj = PoolManager.Instantiation(p_myHumanPrefab.tag, transform.position, Quaternion.identity);
                    obj.transform.parent = p_myEarth.transform;
                }
                transform.parent = p_myEarth.transform;

                if (!p_myAudioSource.isPlaying)
                {
                    p_myAudioSource.Play();
                }

                if(HumanManager.getInfinity() == true)
                {
                    p_myBuildingScript.enabled = true;
                }
                // Destroys only this component, so the landing runs once and the ship stays on the
                // planet.
                Destroy(this);
            }
        }
	}
}
