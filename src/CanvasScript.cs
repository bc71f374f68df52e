/*
 * Runs the menu canvas, whose first four children are the menu, in-game, credits and end panels.
 * The button handlers swap which panel is visible and which music plays. StartGame and Infinity
 * both enable the spaceship and differ only in the HumanManager infinity flag and their music, and
 * the in-game panel appears after a delay. Reload restarts the scene, and Awake resets the time
 * scale on every load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CanvasScript : MonoBehaviour 
{
    [SerializeField]
    private float p_myTimerBeforePlaying;

    GameObject p_myMenu;
    GameObject p_myInGame;
    GameObject p_myCredit;
    GameObject p_myEnd;

    [SerializeField]
    GameObject p_mySpaceShip;

    [SerializeField]
    AudioSource p_myAudioSource;

    [SerializeField]
    AudioSource p_myMenuAudio;

    [SerializeField]
    AudioSource p_myInGameAudio;

    [SerializeField]
    AudioSource p_myInfinityIntro;

    [SerializeField]
    AudioSource p_myInfinityLoop;

    [SerializeField]
    Text p_myText;

    bool Infinitybool;

    void Awake()
    {
        Time.timeScale = 1;
    }

    void Start () 
    {
        p_myMenuAudio.Play();
        p_myMenu = this.transform.GetChild(0).gameObject;
        p_myInGame = this.transform.GetChild(1).gameObject;
        p_myCredit = this.transform.GetChild(2).gameObject;
        p_myEnd = this.transform.GetChild(3).gameObject;
        p_myInGame.SetActive(false);
        p_myCredit.SetActive(false);
        p_myEnd.SetActive(false);
	}

    void Update()
    {
        if (Infinitybool)
        {
            // Once the intro has finished, this starts the loop and restarts it whenever it stops,
            // for as long as infinity mode is set.
            if (!p_myInfinityIntro.isPlaying && !p_myInfinityLoop.isPlaying)
            p_myInfinityLoop.Play();
        }
    }

    public void StartGame()
    {
        Sound();
        p_myMenu.SetActive(false);
        p_mySpaceShip.GetComponent<SpaceShipScript>().setIsPlaying(true);
        HumanManager.setInfinity(false);
        StartCoroutine(AllowPlaying());
        p_myMenuAudio.Stop();
        p_myInGameAudio.Play();
    }

    public void Infinity()
    {
        Sound();
        p_myMenu.SetActive(false);
        p_mySpaceShip.GetComponent<SpaceShipScript>().setIsPlaying(true);
        HumanManager.setInfinity(true);
        StartCoroutine(AllowPlaying());
        p_myMenuAudio.Stop();
        p_myInfinityIntro.Play();
        Infinitybool = true;
    }

    public void Credits()
    {
        Sound();
        p_myMenu.SetActive(false);
        p_myCredit.SetActive(true);
    }

    public void Quit()
    {
        Sound();
        Application.Quit();
    }

    public void Back()
    {
        Sound();
        p_myEnd.SetActive(false);
        p_myCredit.SetActive(false);
        p_myMenu.SetActive(true);
    }

    IEnumerator AllowPlaying()
    {
        // The in-game panel stays hidden for p_myTimerBeforePlaying seconds after the mode is
        // chosen.
        yield return new WaitForSeconds(p_myTimerBeforePlaying);
        p_myInGame.SetActive(true);
    }

    void Sound()
    {
        // The click sound is not restarted while it is still playing, so rapid clicks do not cut
        // it off.
        if (!p_myAudioSource.isPlaying)
        {
            p_myAudioSource.Play();
        }
    }

    /// <summary>
    /// Shows the given message on the end panel and hides the in-game panel; Back returns from here
    /// to the menu.
    /// </summary>
    public void End(string text)
    {
        p_myText.text = text;
        p_myInGame.SetActive(false);
        p_myEnd.SetActive(true);
    }

    public void Reload()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
