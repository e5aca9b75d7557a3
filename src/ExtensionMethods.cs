/*
 * Extension methods that shorten int chip counts into strings with B, M or K suffixes. Each checks
 * thresholds from largest to smallest and returns the first match. Dividing as decimal keeps the
 * shown fraction exact.
 */
using System;

public static class ExtensionMethods
{
    /// <summary>
    /// to be used on a number to justify the numerals ex: (Int) num.ToScoringFormat()
    /// </summary>
    public static string ToScoringFormat(this Int32 val)
    {
        // This is a strict comparison, so exactly 1000000000 falls to the M branch and prints
        // 1000.00M.
        if (val > 1000000000)
        {
            return ((decimal)val / 1000000000).ToString("0.00") + "B";
        }
        if (val >= 1000000)
        {
            return ((decimal)val / 1000000).ToString("0.00") + "M";
        }
        // Values from 100000 to 999999 get a K suffix, so 250000 becomes 250.00K. Smaller values
        // print in full, so 99999 stays 99999.
        if (val >= 100000)
        {
            return ((decimal)val / 1000).ToString("0.00") + "K";
        }
        return val.ToString();
    }
    /// <summary>
    /// to be used on a number to justify the numerals ex: (Int) num.ToScoringFormatShort()
    /// </summary>
    public static string ToScoringFormatShort(this Int32 val)
    {
        if (val > 1000000000)
        {
            // The "0.####" pattern drops trailing zeros, so 1500000 becomes 1.5M rather than
            // 1.50M.
            return ((decimal)val / 1000000000).ToString("0.####") + "B";
        }
        if (val >= 1000000)
        {
            return ((decimal)val / 1000000).ToString("0.####") + "M";
        }
        if (val >= 100000)
        {
            return ((decimal)val / 1000).ToString("0.##") + "K";
        }
        return val.ToString();
    }
    /// <summary>
    /// to be used on a number to justify the numerals ex: (Int) num.ToScoringFormatNoK()
    /// </summary>
    public static string ToScoringFormatNoK(this Int32 val)
    {
        // Zero is handled first because the "#,#" pattern below formats 0 as an empty string.
        if(val == 0)
        {
            return val.ToString();
        }
        else if (val > 1000000000)
        {
            return ((decimal)val / 1000000000).ToString("0.00") + "B";
        }
        else if (val >= 1000000)
        {
            return ((decimal)val / 1000000).ToString("0.00") + "M";
        }
        else
        {
            // Below a million the value prints in full with group separators, e.g. 123456 becomes
            // 123,456 in an English culture.
            return val.ToString("#,#");
        }
    }
    /// <summary>
    /// to be used on a number to shorten the number for better visibility ex: (Int) num.ToShortFormat()
    /// </summary>
    public static string ToShortFormat(this Int32 val)
    {
        // No format string is used, so 1500 gives 1.5K and 1234567 gives 1.234567M, because
        // decimal division keeps every digit.
        if (val > 1000000000)
        {
            return ((decimal)val / 1000000000).ToString() + "B";
        }
        if (val >= 1000000)
        {
            return ((decimal)val / 1000000).ToString() + "M";
        }
        if (val >= 1000)
        {
            return ((decimal)val / 1000).ToString() + "K";
        }
        return val.ToString();
    }
}
