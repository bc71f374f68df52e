/*
 * Drives one pooled building. It shows the child model that matches its role, spawns humans onto
 * the Earth at random intervals, and on death triggers a role effect before returning itself to
 * PoolManager. Initialize records the spawn time that OnCollisionEnter compares, so when two
 * buildings overlap the newer one is removed. Start only begins spawning for objects not tagged
 * "Building"; tagged buildings rely on Initialize for that. Death acts only on objects tagged
 * "Building".
 */
using UnityEngine;
using System.Collections;

public class BuildingScript : MonoBehaviour
{
    [SerializeField]
    private float p_myTimeToSpawnMin;

    [SerializeField]
    private float p_myTimeToSpawnMax;

    [SerializeField]
    private GameObject p_myHumanPrefab;

    [SerializeField]
    private GameObject p_myEarth;

    [SerializeField]
    private GameObject p_myGaz;

    [SerializeField]
    private GameObject p_myCthulhu;

    [SerializeField]
    private GameObject p_myUFO;

    [SerializeField]
    private AudioSource p_myAudioSource;

    GameObject p_myModel1;
    GameObject p_myModel2;
    GameObject p_myModel3;
    GameObject p_myModel4;


    private float p_mySpawnTime;
    private role p_myRole;
    /// <summary>
    /// Needs at least four children. Role Nothing shows child 0, Radio child 1, Cthulu child 2 and
    /// Scientist child 3, and any other value leaves all of them hidden.
    /// </summary>
    public void setRole(role _role)
    {
        // Hides all four models before one is shown, because the object may be a reused pooled
        // building.
        getModel();
        p_myRole = _role;
        switch (_role)
        {
            case role.Nothing:
                p_myModel1.SetActive(true);
                break;
            case role.Cthulu:
                p_myModel3.SetActive(true);
                break;
            case role.Radio:
                p_myModel2.SetActive(true);
                break;
            case role.Scientist:
                p_myModel4.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Re-caches the first four children by index on each call and hides them, so the result does
    /// not depend on which model was shown before.
    /// </summary>
    void getModel()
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
    void Start()
    {
        // The building sound is child 1 of the object tagged "Sound", and that object must exist
        // or this line throws.
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(1).GetComponent<AudioSource>();
        if (tag != "Building")
        {
            p_myEarth = GameObject.FindGameObjectWithTag("Earth");
            StartCoroutine(SpawnHuman());
        }
    }
    public void Initialize(GameObject earth)
    {
        // Initialize can run before Start on a fresh object, so the sound source is looked up here
        // while it is still unset.
        if (p_myAudioSource == null)
        {
            p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(1).GetComponent<AudioSource>();
        }
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        // Time.time at placement is the age key that OnCollisionEnter compares.
        p_mySpawnTime = Time.time;
        p_myEarth = earth;
        StartCoroutine(SpawnHuman());
    }

    public float getSpawnTime()
    {
        return p_mySpawnTime;
    }

	void OnCollisionEnter(Collision collision)
	{
        if (collision.gameObject.tag == "Building")
        {
            // The older building stays. If the other spawned at 3.0 s and this one at 5.0 s, this
            // one returns to the pool; equal times remove neither.
            if (collision.gameObject.GetComponent<BuildingScript>().getSpawnTime() < getSpawnTime())
            {
                PoolManager.Death(gameObject);
            }
        }
        if (collision.gameObject.tag == "Gaz")
        {
            Death();
        }
	}

    IEnumerator SpawnHuman()
    {
        while(true)
        {
            // The interval is getFloatRandom of the width plus the minimum, so with min 2 and max
            // 5 the random part has width 3 before 2 is added.
            float t = RandomManager.getFloatRandom(p_myTimeToSpawnMax - p_myTimeToSpawnMin) + p_myTimeToSpawnMin;
            yield return new WaitForSeconds(t);
            Spawn();
        }
    }

    void Spawn()
    {
        // The pool lookup is keyed by the prefab's tag, and parenting to the Earth makes the human
        // rotate with it.
        GameObject human = PoolManager.Instantiation(p_myHumanPrefab.tag, transform.position, Quaternion.identity);
        human.transform.parent = p_myEarth.transform;
    }

    public void Death()
    {
        if (tag == "Building")
        {
            switch (p_myRole)
            {
                case role.Cthulu:
                    CthulhuSpawn();
                    break;
                case role.Nothing:
                    break;
                case role.Scientist:
                    ScientistSpawn();
                    break;
                case role.Radio:
                    UFOSpawn();
                    break;
                default:
                    break;
            }

            // Models are hidden before pooling so a reused building stays blank until setRole
            // shows one.
            p_myModel1.SetActive(false);
            p_myModel2.SetActive(false);
            p_myModel3.SetActive(false);
            p_myModel4.SetActive(false);


            PoolManager.Death(gameObject);
        }
    }

    void ScientistSpawn()
    {
        GameObject gaz = Instantiate(p_myGaz, transform.position, Quaternion.identity);
        gaz.transform.parent = p_myEarth.transform;
        gaz.transform.LookAt(p_myEarth.transform.position);
    }

    void CthulhuSpawn()
    {
        // Only one Cthulhu exists at a time unless infinity mode is on.
        if (GameObject.FindGameObjectWithTag("Cthulhu") == null || HumanManager.getInfinity())
        {
            GameObject cthulhu = Instantiate(p_myCthulhu, transform.position, Quaternion.identity);
            cthulhu.transform.parent = p_myEarth.transform;
            cthulhu.transform.LookAt(p_myEarth.transform.position);
        }
    }
    void UFOSpawn()
    {
        GameObject ufo = Instantiate(p_myUFO, transform.position, Quaternion.identity);
        // Unlike gas and Cthulhu, the UFO is not parented to the Earth; it is placed 20 units from
        // the Earth's centre along this building's forward axis.
        ufo.transform.position = p_myEarth.transform.position + transform.forward * 20.0f;
    }


}
