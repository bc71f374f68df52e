using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Splash screen that loads "Main" once both clips have finished.
/// </summary>
public class LoadingScript : MonoBehaviour 
{

    [SerializeField]
    AudioSource p_myAudioSource;

    [SerializeField]
    AudioSource p_myName;


    Image p_mySecondImage;

	// Use this for initialization
	void Start () 
    {
        p_myAudioSource.Play();
        p_myName.Play();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (!p_myAudioSource.isPlaying && !p_myName.isPlaying)
        {
            Application.LoadLevel("Main");
        }
	}
}
