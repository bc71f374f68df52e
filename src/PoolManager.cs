/*
 * Keeps pools of inactive prefab instances, keyed by each prefab's tag, in static lists that Awake
 * must fill before any other call. Instantiation takes the first free instance for a tag, then
 * places it, activates it and runs its Initialize against the Earth. When that tag's list is
 * empty, it falls back to a fresh instance that is not added to the list. Death puts an object
 * back under the Pool object, inactive, into every list with its tag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An inspector entry pairing a prefab with how many instances to create up front.
/// </summary>
[System.Serializable]
public class Pool
{
    [SerializeField]
    private GameObject p_myPrefab;

    [SerializeField]
    private int p_myNumber;

    public GameObject getPrefab()
    {
        return p_myPrefab;
    }

    public int getNumber()
    {
        return p_myNumber;
    }
}

/// <summary>
/// Holds the free instances for one tag.
/// </summary>
public class ListPool
{
    private string p_myTag;
    private List<GameObject> p_myList;

    public ListPool()
    {
        p_myTag = "";
        p_myList = new List<GameObject>();
    }

    public ListPool(string tag)
    {
        p_myTag = tag;
        p_myList = new List<GameObject>();
    }

    public ListPool(string tag , List<GameObject> list)
    {
        p_myTag = tag;
        p_myList = list;
    }

    public string getTag()
    {
        return p_myTag;
    }

    public List<GameObject> getList()
    {
        return p_myList;
    }
}

public class PoolManager : MonoBehaviour {

    [SerializeField]
    private List<Pool> listPool;

    private static List<Pool> p_myListPool;

    private static GameObject p_myPool;

    private static List<ListPool> p_myObjPool;

    private static GameObject p_myEarth;

    // Use this for initialization
    void Awake ()
    {
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        p_myListPool = listPool;
        p_myObjPool = new List<ListPool>();
        p_myPool = GameObject.FindGameObjectWithTag("Pool");

        // A Pool with number 5 yields five inactive copies under the Pool object, listed under the
        // prefab's tag.
        foreach (Pool pool in p_myListPool)
        {
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < pool.getNumber(); i++)
            {
                GameObject obj = GameObject.Instantiate(pool.getPrefab(), p_myPool.transform.position, Quaternion.identity);
                list.Add(obj);
                obj.transform.parent = p_myPool.transform;
                obj.SetActive(false);
            }
            ListPool listPool = new ListPool(pool.getPrefab().tag, list);
            p_myObjPool.Add(listPool);
        }
    }

    /// <summary>
    /// Returns null when no list has the tag. Objects tagged Human need a HumanScript, and every
    /// other pooled object needs a BuildingScript.
    /// </summary>
    public static GameObject Instantiation(string tag , Vector3 position , Quaternion rotation)
    {
        foreach (ListPool listPool in p_myObjPool)
        {
            if (listPool.getTag() == tag)
            {
                List<GameObject> list = listPool.getList();

                if (list.Count != 0)
                {
                    GameObject obj = list[0];
                    obj.transform.position = position;
                    obj.transform.rotation = rotation;
                    obj.SetActive(true);
                    if (obj.tag == "Human")
                    {
                        obj.GetComponent<HumanScript>().Initialize(p_myEarth);
                    }
                    else
                    {
                        obj.GetComponent<BuildingScript>().Initialize(p_myEarth);
                    }
                    // Removing the object from the list marks it as in use until Death adds it
                    // back at the end.
                    list.RemoveAt(0);
                    return obj;
                }
                // Fallback instances come from the first prefab whose tag matches.
                foreach(Pool pool in p_myListPool)
                {
                    if (pool.getPrefab().tag == tag)
                    {
                        Debug.Log(tag);
                        GameObject obj = GameObject.Instantiate(pool.getPrefab(), position, rotation);
                        if (obj.tag == "Human")
                        {
                            obj.GetComponent<HumanScript>().Initialize(p_myEarth);
                        }
                        else
                        {
                            obj.GetComponent<BuildingScript>().Initialize(p_myEarth);
                        }
                        return obj;
                    }
                }
            }
        }
        return null;
    }

    public static void Death(GameObject obj)
    {
        foreach (ListPool listPool in p_myObjPool)
        {
            if (listPool.getTag() == obj.tag)
            {
                if (obj.tag == "Human")
                {
                    // This recount runs while the object is still active, before it is moved under
                    // the Pool object.
                    HumanManager.removeHuman();
                }
                obj.transform.parent = p_myPool.transform;
                listPool.getList().Add(obj);
                obj.transform.position = p_myPool.transform.position;
                obj.SetActive(false);
            }
        }
    }
}
