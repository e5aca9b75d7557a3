/*
 * Reduces a resolution to a width:height ratio by trying heights 1, 2, 3 and so on until ratio
 * times height, rounded to two decimals, is a whole number. The four overloads share this search
 * and differ only in taking ints or a Vector2 and in optional logging.
 */
using UnityEngine;

public static class AspectRatio
{
    public static Vector2 GetAspectRatio(int x, int y)
    {
        // Example: 1920x1080 gives a ratio of 1.7778. Heights 1 to 8 give non-integers, and 9
        // gives 16.00, so the result is (16, 9).
        float ratio = (float) x/y;
        int ratioHeight = 0;
        do
        {
            ratioHeight++;
        } while (System.Math.Round((ratio * ratioHeight), 2) != Mathf.RoundToInt(ratio * ratioHeight));
        return (new Vector2((float)System.Math.Round((ratio * ratioHeight), 2), ratioHeight));
    }

    public static Vector2 GetAspectRatio(Vector2 xy)
    {
        float ratio = xy.x / xy.y;
        int ratioHeight = 0;
        do
        {
            ratioHeight++;
        } while (System.Math.Round((ratio * ratioHeight), 2) != Mathf.RoundToInt(ratio * ratioHeight));
        return (new Vector2((float)System.Math.Round((ratio * ratioHeight), 2), ratioHeight));
    }

    public static Vector2 GetAspectRatio(int x, int y, bool debug)
    {
        float ratio = (float)x / y;
        int ratioHeight = 0;
        do
        {
            ratioHeight++;
        } while (System.Math.Round((ratio * ratioHeight), 2) != Mathf.RoundToInt(ratio * ratioHeight));
        if(debug)
        {
            // This logs the unrounded product, so the printed width can show more digits than the
            // returned one.
            Debug.Log("Aspect ratio is " + (ratio*ratioHeight) + ":" + ratioHeight + " (Resolution: " + x + "x" + y + ")");
        }
        return (new Vector2((float)System.Math.Round((ratio * ratioHeight), 2), ratioHeight));
    }

    public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {
        float ratio = xy.x / xy.y;
        int ratioHeight = 0;
        do
        {
            ratioHeight++;
        } while (System.Math.Round((ratio * ratioHeight), 2) != Mathf.RoundToInt(ratio * ratioHeight));
        if (debug)
        {
            Debug.Log("Aspect ratio is " + (ratio * ratioHeight) + ":" + ratioHeight + " (Resolution: " + xy.x + "x" + xy.y + ")");
        }
        return (new Vector2((float)System.Math.Round((ratio * ratioHeight), 2), ratioHeight));
    }
}
