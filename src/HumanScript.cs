/*
 * Controls a pooled human. Initialize rolls a weighted role, shows the matching model, parents the
 * human to the Earth, counts it in HumanManager and starts the IA coroutine. IA walks the human
 * over the surface in random legs and, after each idle pause, places a pooled building that
 * inherits its role. Once setUfo gives it a UFO, it stops walking and drifts toward it, and
 * touching the UFO kills it. Death plays a cry, uncounts the human and returns it to the pool.
 */
using UnityEngine;
using System.Collections;


public class HumanScript : MonoBehaviour 
{
    [SerializeField]
    private float p_mySpeed;

    [SerializeField]
    private float p_myForwardTime;

    [SerializeField]
    private float p_myIdleTime;

    [SerializeField]
    private float p_myDistanceWithEarth;

    [SerializeField]
    private GameObject p_myBuildingPrefab;


    [SerializeField]
    private float p_myChanceToCthulu;
    [SerializeField]
    private float p_myChanceToRadio;
    [SerializeField]
    private float p_myChanceToScientist;
    [SerializeField]
    private float p_myChanceToNothing;

    private float p_myChanceTotal;

    
    private role p_myRole;
    private float p_myTimer;
    
    int angle;

    [SerializeField]
    private GameObject p_myEarth;

    [SerializeField]
    AudioSource p_myAudioSource;

    GameObject p_myModel1;
    GameObject p_myModel2;
    GameObject p_myModel3;
    GameObject p_myModel4;


    GameObject p_myUfo;

    bool p_myInfinity;

    public void setUfo(GameObject ufo)
    {
        p_myUfo = ufo;
    }

    public void getModel()
    {
        p_myModel1 = transform.GetChild(0).gameObject;
        p_myModel2 = transform.GetChild(1).gameObject;
        p_myModel3 = transform.GetChild(2).gameObject;
        p_myModel4 = transform.GetChild(3).gameObject;
        p_myModel1.SetActive(false);
        p_myModel2.SetActive(false);
        p_myModel3.SetActive(false);
        p_myModel4.SetActive(false);
    }

    public role getRole()
    {
        return p_myRole;
    }
    void Start()
    {
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(0).GetComponent<AudioSource>();
    }

	public void Initialize (GameObject earth) 
    {
        if (p_myAudioSource == null)
        {
            p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(0).GetComponent<AudioSource>();
        }
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        p_myInfinity = HumanManager.getInfinity();
        // In infinity mode the Nothing weight is left out of the total, so the roll is spread over
        // the three active roles.
        p_myChanceTotal = p_myChanceToCthulu + p_myChanceToRadio + p_myChanceToScientist;
        if (!p_myInfinity)
        {
            p_myChanceTotal += p_myChanceToNothing;
        }

        float currentChance = RandomManager.getFloatRandom(p_myChanceTotal);

        getModel();
        // Weights are consumed in order. With Cthulu 1, Radio 2, Scientist 3 and Nothing 4, a roll
        // of 2.5 passes Cthulu, leaves 1.5 and picks Radio. A roll of 7 leaves 4 after Radio,
        // which exceeds 3, so the role is Nothing.
        if (currentChance <= p_myChanceToCthulu)
        {
            p_myRole = role.Cthulu;
            // This mapping differs from BuildingScript.setRole: Cthulu shows child 3, Radio child
            // 2, Scientist child 1 and Nothing child 0.
            p_myModel4.SetActive(true);
        }
        else
        {
            currentChance -= p_myChanceToCthulu;
            if (currentChance <= p_myChanceToRadio)
            {
                p_myRole = role.Radio;
                p_myModel3.SetActive(true);
            }
            else
            {
                currentChance -= p_myChanceToRadio;

                if (currentChance <= p_myChanceToScientist)
                {
                    p_myRole = role.Scientist;
                    p_myModel2.SetActive(true);
                }
                else
                {
                    p_myRole = role.Nothing;
                    p_myModel1.SetActive(true);
                }
            }
        }

        p_myEarth = earth;
        transform.parent = p_myEarth.transform;

        // Paired with removeHuman in Death.
        HumanManager.addHuman();
        StartCoroutine(IA());
	}

    IEnumerator IA()
    {
        while(p_myUfo == null)
        {
            angle = RandomManager.getIntRandom(0, 360);
            p_myTimer = 0.0f;
            float t = RandomManager.getFloatRandom(p_myForwardTime);
            // A leg ends early if a UFO is assigned mid-walk; p_myTimer is reused as the leg
            // clock.
            while(p_myTimer < t && p_myUfo == null)
            {
                transform.LookAt(p_myEarth.transform.position);
                transform.position = transform.forward * -p_myDistanceWithEarth;
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
                p_myTimer += Time.deltaTime;
                transform.position += transform.right * p_mySpeed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            float tIdle = RandomManager.getFloatRandom(p_myIdleTime);
            yield return new WaitForSeconds(tIdle);
            GameObject newBuilding = PoolManager.Instantiation(p_myBuildingPrefab.tag, transform.position, Quaternion.identity);
            newBuilding.transform.LookAt(p_myEarth.transform.position);
            // The human faces the Earth, so this lifts the building 0.2 units outward before it is
            // parented to the Earth.
            newBuilding.transform.position += -transform.forward * 0.2f;
            newBuilding.transform.parent = p_myEarth.transform;
            newBuilding.GetComponent<BuildingScript>().setRole(p_myRole);
        }

        while(p_myUfo != null)
        {
            // Closes a fixed fraction of the remaining gap each frame: speed 5 at dt 0.02 moves 2%
            // of the way toward the UFO.
            transform.position = Vector3.Lerp(transform.position, p_myUfo.transform.position, p_mySpeed/5.0f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public void Death()
    {
        GameObject deathCries = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(12).gameObject;

        int rnd = RandomManager.getIntRandom(0, deathCries.transform.childCount);
        AudioSource cry = deathCries.transform.GetChild(rnd).GetComponent<AudioSource>();
        int count = 0;
        // Tries up to 10 random cries looking for a silent one; if every pick is still playing, no
        // cry plays.
        while (cry.isPlaying && count < 10)
        {
            count++;
            rnd = RandomManager.getIntRandom(0, deathCries.transform.childCount);
            cry = deathCries.transform.GetChild(rnd).GetComponent<AudioSource>();
        }
        if (!cry.isPlaying)
        {
            cry.Play();
        }
        HumanManager.removeHuman();
        PoolManager.Death(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "UFO")
        {
            // Clearing the UFO makes the pull loop in IA exit.
            p_myUfo = null;
            Death();
        }
    }
}
