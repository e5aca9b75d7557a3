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
        int y2 = 0;
        do
        {
            y2++;
        } while (System.Math.Round((ratio * y2), 2) != Mathf.RoundToInt(ratio * y2));
        return (new Vector2((float)System.Math.Round((ratio * y2), 2), y2));
    }

    public static Vector2 GetAspectRatio(Vector2 xy)
    {
        float ratio = (float) xy.x / xy.y;
        int y2 = 0;
        do
        {
            y2++;
        } while (System.Math.Round((ratio * y2), 2) != Mathf.RoundToInt(ratio * y2));
        return (new Vector2((float)System.Math.Round((ratio * y2), 2), y2));
    }

    public static Vector2 GetAspectRatio(int x, int y, bool debug)
    {
        float ratio = (float)x / (float)y;
        int y2 = 0;
        do
        {
            y2++;
        } while (System.Math.Round((ratio * y2), 2) != Mathf.RoundToInt(ratio * y2));
        if(debug)
        {
            // This logs the unrounded product, so the printed width can show more digits than the
            // returned one.
            Debug.Log("Aspect ratio is " + (ratio*y2) + ":" + y2 + " (Resolution: " + x + "x" + y + ")");
        }
        return (new Vector2((float)System.Math.Round((ratio * y2), 2), y2));
    }

    public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {
        float ratio = (float)xy.x / xy.y;
        int y2 = 0;
        do
        {
            y2++;
        } while (System.Math.Round((ratio * y2), 2) != Mathf.RoundToInt(ratio * y2));
        if (debug)
        {
            Debug.Log("Aspect ratio is " + (ratio * y2) + ":" + y2 + " (Resolution: " + xy.x + "x" + xy.y + ")");
        }
        return (new Vector2((float)System.Math.Round((ratio * y2), 2), y2));
    }
}
