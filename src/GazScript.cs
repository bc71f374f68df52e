/*
 * A gas cloud plays its sound and destroys itself after a random time from
 * getFloatRandom(p_myLifeTime). Buildings that touch it die in their own collision handler.
 */
using UnityEngine;
using System.Collections;

public class GazScript : MonoBehaviour
{
    [SerializeField]
    private float p_myLifeTime;

    private float p_myTimer;

    [SerializeField]
    private AudioSource p_myAudioSource;
	void Start ()
    {
        p_myAudioSource = GameObject.FindGameObjectWithTag("Sound").transform.GetChild(7).GetComponent<AudioSource>();
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
        p_myTimer = RandomManager.getFloatRandom(p_myLifeTime);
        StartCoroutine(LifeTime());
	}

    IEnumerator LifeTime()
    {
        yield return new WaitForSeconds(p_myTimer);
        Destroy(gameObject);
    }
}
