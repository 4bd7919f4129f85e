/*
 * Shows a panel that follows Targeting.Instance.Target and shows the target's health and energy
 * ratios. The panel is hidden when there is no target.
 */
using UnityEngine;

public class DfReticle : MonoBehaviour
{
    private dfPanel _panel;
    private dfFollowObject _follow;

    [SerializeField] private dfSlider _health;
    [SerializeField] private dfSlider _energy;
    [SerializeField] private dfSlider _tension;

    private NetworkCharacterController _ncc;
    private Combat _combat;
    private GameObject _lastGobj;

    private void Awake()
    {
        _panel = GetComponent<dfPanel>();
        _follow = GetComponent<dfFollowObject>();
    }

    private void ShowTarget(GameObject target)
    {
        if (target == null)
        {
            _panel.Hide();
            return;
        }
        _panel.Show();
        _follow.attach = target;
        _ncc = target.GetComponent<NetworkCharacterController>();
        _combat = target.GetComponent<Combat>();
        // The energy bar is shown only for targets that have a NetworkCharacterController.
        if (_ncc != null)
        {
            _energy.Show();
        }
        else
        {
            _energy.Hide();
        }
    }

    private void Update()
    {
        // ShowTarget runs only when the target changes, not every frame.
        if (_lastGobj != Targeting.Instance.Target)
        {
            _lastGobj = Targeting.Instance.Target;
            ShowTarget(Targeting.Instance.Target);
        }

        // Also hides the panel when the remembered object is destroyed, since Unity treats a
        // destroyed object as equal to null.
        if (_lastGobj == null && _panel.IsVisible)
        {
            ShowTarget(null);
        }

        // Unity's bool conversion is false when no Combat was found on the target.
        if (_combat)
        {
            _energy.Value = _combat.Energy.Ratio;
            _health.Value = _combat.Health.Ratio;
        }

        if (!_follow.enabled && _lastGobj)
        {
            _follow.enabled = true;
        }
    }
}
