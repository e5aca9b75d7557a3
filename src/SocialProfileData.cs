/*
 * Serializable record of a player's chip balance and play statistics, converted to JSON with
 * Unity's JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class SocialProfileData
{
    public int PlayerBalance     = 0;
    public int TotalBonusJackpots = 0;
    public int TotalWinnings     = 0;
    public int TotalWins        = 0;
    public int TotalLoss        = 0;
    public int FirstTimeUser     = 1;
    public int AcceptedTerms     = 0;


    /// <summary>
    /// Each argument maps one to one onto the field of the same name. The this. prefix separates
    /// each field from its parameter.
    /// </summary>
    public SocialProfileData(int PlayerBalance, int TotalBonusJackpots, int TotalWinnings, int TotalWins, int TotalLoss, int FirstTimeUser, int AcceptedTerms)
    {
        this.PlayerBalance = PlayerBalance;
        this.TotalBonusJackpots = TotalBonusJackpots;
        this.TotalWinnings = TotalWinnings;
        this.TotalWins = TotalWins;
        this.TotalLoss = TotalLoss;
        this.FirstTimeUser = FirstTimeUser;
        this.AcceptedTerms = AcceptedTerms;
    }

    public string ReturnJSON()
    {

        // JsonUtility writes each public int field with its field name as the key, e.g.
        // {"PlayerBalance":0, ...}.
        return JsonUtility.ToJson(this);
    }


    
   
}
