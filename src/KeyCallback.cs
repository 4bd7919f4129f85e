/*
 * Lets code subscribe callbacks to named inputs and runs them from a single scene object that is
 * created on first access. RegisterToKey adds each callback to a per-name KeyRegistration holding
 * one delegate per press type. Every frame, Update polls CInput for each registered name and
 * invokes the matching delegates. Destroying the object clears its registrations, so subscribers
 * must register again on the next instance.
 */
using System.Collections.Generic;
using UnityEngine;

class KeyCallback : MonoBehaviour
{
    private static KeyCallback _instance;

    public static KeyCallback Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so after
            // destruction the next access builds a fresh GameObject with an empty registration
            // table.
            if (_instance == null)
            {
                var go = new GameObject("KeyCallback", typeof(KeyCallback));
                _instance = go.GetComponent<KeyCallback>();
            }
            return _instance;
        }
    }

    private Dictionary<string, KeyRegistration> callbackRegisters = new Dictionary<string, KeyRegistration>();

    private static Dictionary<string, KeyRegistration> staticCallbackRegisters = new Dictionary<string, KeyRegistration>();

    /// <summary>
    /// Register a key callback
    /// </summary>
    /// <param name="inputName">The key's name</param>
    /// <param name="pressType">The type of key press to be calling back at</param>
    /// <param name="callbackMethod">The Method to be called</param>
    public void RegisterToKey(string inputName, KeyEvent pressType, System.Action callbackMethod)
    {
        bool persist = false;
        switch (pressType)
        {
            case KeyEvent.Down:
                if (persist)
                    GetPersistKeyRegistration(inputName).downMethod += callbackMethod;
                else
                    GetKeyRegistration(inputName).downMethod += callbackMethod;
                break;
            case KeyEvent.Up:
                if (persist)
                    GetPersistKeyRegistration(inputName).upMethod += callbackMethod;
                else
                    GetKeyRegistration(inputName).upMethod += callbackMethod;
                break;
            case KeyEvent.Held:
                if (persist)
                    GetPersistKeyRegistration(inputName).heldMethod += callbackMethod;
                else
                    GetKeyRegistration(inputName).heldMethod += callbackMethod;
                break;
        }
    }

    /// <summary>
    /// The entry is created on first use, so a name only gets a KeyRegistration once something
    /// subscribes to it.
    /// </summary>
    private KeyRegistration GetKeyRegistration(string inputName)
    {
        KeyRegistration reg;
        if (callbackRegisters.TryGetValue(inputName, out reg))
            return reg;

        reg = new KeyRegistration();
        callbackRegisters.Add(inputName, reg);
        return reg;
    }

    private KeyRegistration GetPersistKeyRegistration(string inputName)
    {
        KeyRegistration reg;
        if (staticCallbackRegisters.TryGetValue(inputName, out reg))
            return reg;

        reg = new KeyRegistration();
        staticCallbackRegisters.Add(inputName, reg);
        return reg;
    }

    private void Update()
    {
        // For each name, the checks run in the order down, held, up within a frame. Because of the
        // && short-circuit, a null delegate is skipped without querying CInput.
        foreach (var x in callbackRegisters)
        {
            if (x.Value.downMethod != null && CInput.Down(x.Key))
            {
                x.Value.downMethod();
            }

            if (x.Value.heldMethod != null && CInput.Held(x.Key))
            {
                x.Value.heldMethod();
            }

            if (x.Value.upMethod != null && CInput.Up(x.Key))
            {
                x.Value.upMethod();
            }
        }
    }

    private void OnDestroy()
    {
        ResetNonPersistent();
    }

    /// <summary>
    /// Only the per-instance table is emptied; the static staticCallbackRegisters table is left as
    /// it is.
    /// </summary>
    private void ResetNonPersistent()
    {
        foreach (var x in callbackRegisters)
        {
            x.Value.downMethod = null;
            x.Value.heldMethod = null;
            x.Value.upMethod = null;
        }
        callbackRegisters.Clear();
    }

    private class KeyRegistration
    {
        public System.Action downMethod;
        public System.Action heldMethod;
        public System.Action upMethod;
    }
}
