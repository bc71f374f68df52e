using UnityEngine;

public class RandomManager : MonoBehaviour
{
    // Création d'un entier aléatoire entre min et max

    public static int getIntRandom(int min, int max)
    {
        if (IntRandom == null)
            IntRandom = new System.Random();
        return IntRandom.Next(min, max);
    }

    static System.Random IntRandom;

    // Création d'un réel aléatoire entre 0 et max

    public static float getFloatRandom(float max)
    {
        if (FloatRandom == null)
            FloatRandom = new System.Random();
        // Scales a [0, 1) double to [0, 100) and wraps by max, e.g. 0.37 with max 10 gives 7;
        // results never exceed 100 even for larger max.
        return (float)FloatRandom.NextDouble() * 100 % max;
    }

    static System.Random FloatRandom;
}
