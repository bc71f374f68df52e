using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera it is on, then puts it back where it was.
/// </summary>
public class ScreenShakeManager : MonoBehaviour
{
    public static ScreenShakeManager instance;

    [SerializeField]
    private float p_myTime;

    [SerializeField]
    private float p_myAmount;

    private float p_myTimer;

    void Awake()
    {
        instance = this;
    }

    public void ScreenShake()
    {
        // A shake asked for during another one only makes it last longer.
        bool shaking = p_myTimer > 0;
        p_myTimer = p_myTime;
        if (!shaking)
        {
            StartCoroutine(Shake());
        }
    }

    IEnumerator Shake()
    {
        Vector3 position = transform.position;
        while (p_myTimer > 0)
        {
            transform.position = position + new Vector3(Offset(), Offset(), 0);
            // Unscaled, so that a game that ends on the shake still puts the camera back.
            p_myTimer -= Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        transform.position = position;
    }

    float Offset()
    {
        return RandomManager.getFloatRandom(2 * p_myAmount) - p_myAmount;
    }
}
