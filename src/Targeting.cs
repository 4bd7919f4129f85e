/*
 * Targetable objects broadcast themselves through Messenger when left-clicked, below every other
 * clickable. Targeting is a lazily created singleton that listens for that broadcast and keeps the
 * last clicked object as Target. HasTarget asks the local player's skill to compute a target,
 * seeded from the stored Target if there is one. Otherwise it computes one only when primary input
 * is released with no UI control under the mouse, and it keeps the hit as Target if that object is
 * Targetable.
 */
using UnityEngine;

public class Targetable : MonoBehaviour, IClickable
{
    public const string TargetEvent = "Targetted";

    #region IClickable Members

    public int Priority {
        get { return int.MinValue; } //show under other clickables
    }

    public void Click(IMouseButton clicks) {
        if (clicks.Contains(IMouseButton.Left)) {
            Messenger.Broadcast<Targetable>(TargetEvent, this);
        }
    }

    public IMouseButton Listening {
        get { return IMouseButton.Left; }
    }

    #endregion
}

public class Targeting : MonoBehaviour
{
    public static Targeting Instance
    {
        get {
            if (_instance == null)
            {
                // First access builds a new object carrying the component, whose Awake then
                // subscribes the handler.
                var go = new GameObject("targeting", typeof (Targeting));
                _instance = go.GetComponent<Targeting>();
            }

            return _instance;

        }
    }

    private static Targeting _instance;

    [System.NonSerialized]
    public GameObject Target;

    void Awake()
    {
        Messenger.AddListener<Targetable>(Targetable.TargetEvent, Handler);
    }

    void OnDestroy()
    {
        Target = null;
        // Unsubscribing here pairs with the Awake subscription so Messenger holds no handler of a
        // destroyed instance.
        Messenger.RemoveListener<Targetable>(Targetable.TargetEvent, Handler);
    }

    private void Handler(Targetable targetable)
    {
        Target = targetable.gameObject;
    }

    void Update()
    {
        // Unity's equality treats a destroyed object as null, so this swaps a dead reference for a
        // real null.
        if (Target == null)
            Target = null;
    }


    public bool HasTarget(int skillID, out Vector3 target, out GameObject hitObject)
    {
        //See if we have a current target
        if (Target != null)
        {
            target = Target.transform.position;
            hitObject = Target;

            // ComputeTarget may replace the seeded position and object; its result is returned as
            // is.
            return Player.local.skill.ComputeTarget(skillID, out target, ref hitObject);
        }

        // Without a primary release, or with the pointer over a UI control, nothing is computed
        // and both outputs are cleared.
        if (!CInput.Up("primary") || dfInputManager.ControlUnderMouse != null)
        {
            target = Vector3.zero;
            hitObject = null;
            return false;
        }

        hitObject = null;
        bool result  = Player.local.skill.ComputeTarget(skillID, out target, ref hitObject);

        if (result)
        {
            // Only hits carrying Targetable become the remembered Target for later calls.
            var t = hitObject.GetComponent<Targetable>();
            if (t != null)
            {
                Target = hitObject;
            }
        }

        return result;
    }
}
