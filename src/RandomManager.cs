using UnityEngine;

public class RandomManager : MonoBehaviour
{
    // Création de chaquIntRandomn

    public static int getIntRandom(int min, int max)
    {
        int Intrandom = 0;
        if (IntRandom == null)
            IntRandom = new System.Random();
        Intrandom = IntRandom.Next(min, max);
        return Intrandom;
    }

    static System.Random IntRandom;

    // Création de chaquFloatRandomn

    public static float getFloatRandom(float max)
    {
        float FloatRandomn = 0;
        if (FloatRandom == null)
            FloatRandom = new System.Random();
        // Scales a [0, 1) double to [0, 100) and wraps by max, e.g. 0.37 with max 10 gives 7;
        // results never exceed 100 even for larger max.
        FloatRandomn = float.Parse(FloatRandom.NextDouble().ToString()) * 100 % max;
        return FloatRandomn;
    }

    static System.Random FloatRandom;
}
