/*
 * Opens the device mail client with a prefilled support message whose body starts with the app
 * version.
 */
using UnityEngine;

public class EmailSupport : MonoBehaviour 
{
    string support = "support@gamestudio.example";
    string subject = EmailEscape("ValdeFen BlackJack+ Support");

    #region stuff

 
    public void StartEmail()
    {
        string body = EmailEscape("BlackJack+ Version: " + Application.version + System.Environment.NewLine + System.Environment.NewLine +
                                  "How can we help you?" + System.Environment.NewLine +
                                  System.Environment.NewLine);
        Application.OpenURL("mailto:" + support + "?subject=" + subject + "&body=" + body);
    }

    private static string EmailEscape(string s)
    {
        return WWW.EscapeURL(s).Replace("+", "%20");
    }

 
    #endregion
}
