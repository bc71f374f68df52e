using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for player powers; a derived PowerEffect should call the base to get the shake and
/// cooldown.
/// </summary>
public abstract class Power : MonoBehaviour
{
    [SerializeField]
    private float p_myCoolDown;

    [SerializeField]
    private int p_myClickNumber;

    private float p_myTimer;

    private bool p_myIsActive;

    private bool p_myIsLoaded = true;

    public int getClickNumber()
    {
        return p_myClickNumber;
    }

    // Booléen pour dire que la capacité a été sélectionné

    public void setActive()
    {
        p_myIsActive = true;
    }

    public float getRatio()
    {
        // Goes from 0 right after use up to at least 1 when reloaded, e.g. 1.5 of a 3 second
        // cooldown gives 0.5.
        return p_myTimer / p_myCoolDown;
    }

    // Vérifie si le boolen est activé et si la capacité n'est pas en attente

    private void PowerActivated()
    {
        // The cooldown starts only if setActive was called and the power is loaded.
        if (p_myIsActive)
        {
            if (p_myIsLoaded)
            {
                StartCoroutine(CoolDown());
            }
        }
    }

    // Coutdown pour charger la capacité de nouveau

    private IEnumerator CoolDown()
    {
        p_myIsLoaded = false;
        p_myTimer = 0;
        do
        {
            p_myTimer += Time.deltaTime;
            // The timer is advanced once per frame, so it can overshoot the cooldown by one
            // frame's delta.
            yield return new WaitForEndOfFrame();
        }
        while (p_myTimer < p_myCoolDown);
        p_myIsLoaded = true;
    }

    // Modèle de création de capaicté spéciale
    public virtual void PowerEffect(Vector3 pos)
    {
        
        ScreenShakeManager.instance.ScreenShake();

        PowerActivated();
    }


}
