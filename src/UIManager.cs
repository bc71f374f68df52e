using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{

    [SerializeField]
    private Earthquake p_myEarthquake;

    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    [SerializeField]
    private AudioSource p_myAudioSource;

    /// <summary>
    /// ButtonName must match a case label exactly; unknown names only play the click sound.
    /// </summary>
    public void ButtonPressed(string ButtonName)
    {
        Sound();
        switch(ButtonName)
        {
            //Press on the Earthquake button
            case "Earthquake":
                ControllerManager.instance.setPower(p_myEarthquake);
                break;

        }

    }

    private void Sound()
    {
        // The click sound is not restarted while it is already playing.
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
    }
}
