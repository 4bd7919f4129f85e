using System;
using UnityEngine;

public partial class Menu
{
    /// <summary>
    /// Logs in with the web login server and shows the logging-in status until WebFinishedLogin
    /// answers. With saving on, the name and the password hash are kept in PlayerPrefs, so the next
    /// start (Awake) fills in the name and the hidden password field needs no typing.
    /// </summary>
    void DoLogin()
    {
        // The saved hash belongs to the saved name, so it is used only while that name is kept and
        // no new password was typed.
        string hash;
        if (savePassword && pword.Length == 0 && username == PlayerPrefs.GetString(UNAMEPREF, String.Empty))
            hash = PlayerPrefs.GetString(PWORDPREF, String.Empty);
        else
            hash = TwilightSparkle.SMFHashPassword(username, pword);

        if (savePassword)
        {
            PlayerPrefs.SetString(UNAMEPREF, username);
            PlayerPrefs.SetString(PWORDPREF, hash);
            PlayerPrefs.SetInt(SAVEPWORD, 1);
        }
        else
            ClearUnameAndPword();
        PlayerPrefs.Save();

        // The typed password is not kept once it is hashed.
        pword = String.Empty;
        currentMenu = LoggingIn;
        TwilightSparkle.WebLogin(username, hash, WebFinishedLogin);
    }
}
