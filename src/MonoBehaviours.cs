using System;
using System.Collections;
using UnityEngine;

public delegate IEnumerator BehaviourCoroutine(object[] args);

/// <summary>
/// Engine callbacks for static code: a hidden object that lives across levels forwards OnGUI and
/// OnLevelWasLoaded, and runs coroutines.
/// </summary>
public static class MonoBehaviours
{
    static Forwarder runner;
    static Action gui;
    static Action<int> levelWasLoaded;

    public static event Action onGUI
    {
        add { Runner(); gui -= value; gui += value; }
        remove { gui -= value; }
    }

    public static event Action<int> onLevelWasLoaded
    {
        add { Runner(); levelWasLoaded -= value; levelWasLoaded += value; }
        remove { levelWasLoaded -= value; }
    }

    public static Coroutine StartCoroutine(BehaviourCoroutine routine, params object[] args)
    {
        return Runner().StartCoroutine(routine(args));
    }

    /// <summary>
    /// Made on first use, and again if the engine was started afresh; the listeners are static and stay,
    /// each once, however often start-up code adds it.
    /// </summary>
    static Forwarder Runner()
    {
        if (runner == null)
        {
            var go = new GameObject("MonoBehaviours");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Forwarder>();
        }
        return runner;
    }

    class Forwarder : MonoBehaviour
    {
        void OnGUI()
        {
            if (gui != null)
                gui();
        }

        void OnLevelWasLoaded(int level)
        {
            if (levelWasLoaded != null)
                levelWasLoaded(level);
        }
    }
}
