/*
 * ScriptableObject asset holding remote configuration addresses, edited as text areas in the
 * inspector. It also holds a local configuration folder path that is computed whenever the asset
 * loads.
 */
using UnityEngine;
using AssetBundles;

[System.Serializable]
[CreateAssetMenu(fileName = "SocialSettings", menuName = "SocialSettings/SocialSettings")]
public class SocialSettings : ScriptableObject
{
    [TextArea]
    public string FIREBASEDBURL = string.Empty;
    [TextArea]
    public string GAMECONSTANTSURL = string.Empty;
    [TextArea]
    public string BUSTOUTWHEELURL = string.Empty;
    [TextArea]
    public string BONUSWHEELURL = string.Empty;
    [TextArea]
    public string MOREGAMESURL = string.Empty;
    [TextArea]
    public string DAILYBONUSURL = string.Empty;
    [TextArea]
    public string UNLOCKABLESCONFIGURL = string.Empty;
    [TextArea]
    public string GAMEPLAYCONFIGURL = string.Empty;
    [TextArea]
    public string GAMEPLAYBONUSCONFIGURL = string.Empty;
    
    /// <summary>
    /// Hidden from the inspector because OnEnable overwrites any value entered there.
    /// </summary>
    [HideInInspector]
    public string STREAMINGASSETSCONFIGFOLDER = string.Empty;


    void OnEnable()
    {
        // Rebuilt in OnEnable, so the path follows the running platform through
        // Utility.GetPlatformName. It always ends with /configs/.
        STREAMINGASSETSCONFIGFOLDER = Application.streamingAssetsPath + "/" + Utility.GetPlatformName() + "/configs/";
    }

   
}
