/*
 * Spawns the earthquake prefab at the given point after the shared power handling, and starts its
 * sound unless it is already playing.
 */
using UnityEngine;

public class Earthquake : Power
{
    [SerializeField]
    private GameObject p_myPrefabEarthQuake;

    [SerializeField]
    private AudioSource p_myAudioSource;

    public override void PowerEffect(Vector3 pos)
    {
        base.PowerEffect(pos);
        GameObject earthquake = GameObject.Instantiate(p_myPrefabEarthQuake, pos , Quaternion.identity);
        // Parenting to the Earth makes the effect follow the planet as it moves.
        earthquake.transform.parent = GameObject.FindGameObjectWithTag("Earth").transform;
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }

    }
}
