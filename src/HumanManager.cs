using UnityEngine;
using UnityEngine.UI;

public class HumanManager : MonoBehaviour
{
    [SerializeField]
    private int p_myNumberOfHumansMax;

    private static GameObject p_myEarth;

    private static GameObject p_myCanvas;

    private static Text p_myText;

    private static Material p_myMaterial;

    private static int p_myNumberOfHumans;

    private static int p_myMax;

    private static bool p_myInfinity;

    private static bool started=false;

    
    public static void setInfinity(bool value) {
        p_myInfinity = value;
    }

    public static bool getInfinity() {
        return p_myInfinity;
    }


    // Use this for initialization
    void Awake ()
    {
        p_myCanvas = GameObject.FindGameObjectWithTag("Canvas");
        p_myEarth = GameObject.FindGameObjectWithTag("Earth");
        p_myNumberOfHumans = 0;
        started = false;
        p_myMax = p_myNumberOfHumansMax;
        p_myMaterial = GameObject.FindGameObjectWithTag("Earth").transform.GetChild(0).GetComponent<Renderer>().material;
    }


    public static void addHuman()
    {
        Ratio();
    }

    public static void removeHuman()
    {
        Ratio();
    }

    // Création du Ratio qui indque le taux d'humain sur la planete, change la couleur de la planete en fonction du ratio aussi
    // Et fais apparaitre une défaite ou une victoire 
    public static void Ratio()
    {
        // Population is recounted from the HumanScript components under the Earth rather than
        // tracked, so addHuman and removeHuman only trigger this recount.
        p_myNumberOfHumans = p_myEarth.GetComponentsInChildren<HumanScript>().Length;
        // Once more than one human has existed, a count of one is treated as zero below, so a last
        // lone human counts as a win.
        if (p_myNumberOfHumans > 1) {
            started = true;
        }
        if (p_myNumberOfHumans==1) {
            if (started == true) {
                p_myNumberOfHumans = 0;
            }
        }
        // The label is looked up again once the scene that held it is gone.
        if (p_myText == null)
            p_myText = GameObject.FindGameObjectWithTag("Population").GetComponent<Text>();
        if(p_myNumberOfHumans<2)
            p_myText.text = "Population : " + p_myNumberOfHumans + " human";
        else
            p_myText.text = "Population : " + p_myNumberOfHumans + " humans";
        // Darkness grows linearly with population, e.g. 50 humans with a max of 200 gives 0.25 of
        // the way from white to black.
        float ratio = (float)p_myNumberOfHumans / p_myMax;
        p_myMaterial.color = Color.Lerp(Color.white, Color.black, ratio);
        // In endless mode an empty planet does not end the game, but reaching the cap still does.
        if(!p_myInfinity)
            if (p_myNumberOfHumans == 0)
            {
                Time.timeScale = 0;
                p_myCanvas.GetComponent<CanvasScript>().End("You win");
            }

        // The lose check runs after the win check, so with a max of zero both End calls can happen
        // in the same call.
        if (p_myNumberOfHumans >= p_myMax)
        {
            Time.timeScale = 0;
            p_myCanvas.GetComponent<CanvasScript>().End("You lose");
        }
    }
}
