/*
 * Shows a full-screen loading image with a random tip while a scene loads. LoadLevel subscribes
 * DrawLoadingScreen to onGUI, starts a fade-in, picks a scene-specific image and starts the scene
 * load after half a second. The static constructor hooks StopLoadingScreen to onLevelWasLoaded; it
 * warms shaders, reports the room change as finished, and fades the screen out over one second
 * before unsubscribing the drawing. inGame is set by JoinedGame and cleared by GoToMainMenu.
 */
using UnityEngine;
using System.Collections;
using PNetU;
using UEx;

public static class NetworkLoadLevel
{
    const string MAIN_MENU = "MainMenu";
    const string LOADING_SCREEN = "GUI/loadscreen_1920x1080";
    static Texture defaultLoadScreen;
    static Texture loadScreen;

    static string[] gametipLines;
    static string currentGameTip;
    static int lastGameTipIndex = -1;
    static bool fadeIn;
    static float fStart;
    /// <summary>
    /// The rectangle is built from the screen size when the class is first used. y and height keep
    /// those values, while x and width are reset on every draw.
    /// </summary>
    static Rect loadingTipRect = new Rect(0, Screen.height * 0.782f, Screen.width, Screen.height * 0.12f);
    static GUISkin loadingTipSkin;
    static bool inGame = false;

    static NetworkLoadLevel()
    {
        defaultLoadScreen = UEx.Resources.Load<Texture>(LOADING_SCREEN);
        loadingTipSkin = UEx.Resources.Load("GUI/LoadingScreenTipSkin") as GUISkin;
        gametipLines = UEx.Resources.Load<TextAsset>("GUI/LoadingScreenTipLines").text.Split('\n');
        for (int i = 0; i < gametipLines.Length; ++i)
        {
            // A tip line may contain a literal backslash-n, which is turned into a line break
            // here.
            gametipLines[i] = gametipLines[i].Replace("\\n", "\n");
        }
        MonoBehaviours.onLevelWasLoaded += StopLoadingScreen;

    }

    public static void LoadLevel(string level)
    {
        MonoBehaviours.onGUI += DrawLoadingScreen;
        fadeIn = true;
        fStart = Time.time;
        loadScreen = UEx.Resources.LoadSceneInfo<Texture>(level, true);
        MonoBehaviours.StartCoroutine(LoadLevelDelayed, level);
        currentGameTip = GetRandomLoadingTip();
    }

    static IEnumerator LoadLevelDelayed(object[] args)
    {
        // The 0.5 second delay matches the fade-in. Alpha is (Time.time - fStart) * 2, so it is
        // 0.5 at 0.25 s and the screen is opaque at 0.5 s, before the scene starts loading.
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel((string)args[0]);
    }

    static void DrawLoadingScreen()
    {
        Color oldcolor = UnityEngine.GUI.color;
        if (fadeIn)
            UnityEngine.GUI.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, (Time.time - fStart) * 2.0f));
        else
            UnityEngine.GUI.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, (Time.time - fStart)));

        // A Unity object converts to false when it is missing, so the scene-specific image is used
        // only if one was found, and the default otherwise.
        if (loadScreen)
            UnityEngine.GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadScreen);
        else
            UnityEngine.GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), defaultLoadScreen);
        // The font scales with screen width: 1920 pixels gives 1920 / 50 = 38 after integer
        // division.
        int fontSize = Screen.width / 50;
        loadingTipSkin.customStyles[0].fontSize =
        loadingTipSkin.label.fontSize = fontSize;
        loadingTipRect.x = Screen.width * .2f;
        loadingTipRect.width = Screen.width * .6f;
        EGUI.DrawOutline(loadingTipRect, currentGameTip, loadingTipSkin.label,
            loadingTipSkin.customStyles[0].normal.textColor, loadingTipSkin.label.normal.textColor);
        UnityEngine.GUI.color = oldcolor;
    }

    static string GetRandomLoadingTip()
    {
        if (gametipLines.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so index covers every tip exactly
            // within range.
            int index = Random.Range(0, gametipLines.Length);
            // Never returns the same tip twice in a row, unless there is only one.
            while (lastGameTipIndex == index && gametipLines.Length > 1)
            {
                index = Random.Range(0, gametipLines.Length);
            }
            return gametipLines[lastGameTipIndex = index];
        }
        else
            return string.Empty;
    }

    static void StopLoadingScreen(int level)
    {
        Shader.WarmupAllShaders();
        MonoBehaviours.StartCoroutine(StopLoadDraw);
        Net.FinishedRoomChange();
    }

    static IEnumerator StopLoadDraw(object[] args)
    {
        fadeIn = false;
        fStart = Time.time;
        // The fade-out runs from alpha 1 to 0 over one second, so the drawing is unsubscribed only
        // once it is fully transparent.
        yield return new WaitForSeconds(1f);
        MonoBehaviours.onGUI -= DrawLoadingScreen;
        loadScreen = null;
    }

    public static void GoToMainMenu()
    {
        Application.LoadLevel(MAIN_MENU);
        inGame = false;
    }

    public static bool InGame
    {
        get
        {
            return inGame;
        }
    }

    public static void JoinedGame()
    {
        inGame = true;
    }
}
