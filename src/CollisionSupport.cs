/*
 * Turns the character controller's per-frame hit callbacks into enter and exit messages sent to
 * the touched object. A new object gets OnControllerColliderHit once, and OnControllerColliderExit
 * follows when another object is hit or no hit arrives for _hitClearTime seconds.
 */
using UnityEngine;

public class CollisionSupport : MonoBehaviour
{
    private ControllerColliderHit _lastHit;
    private float _lastHitTime;

    [SerializeField]
    private float _hitClearTime = .3f;

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        _lastHitTime = Time.time;
        if (_lastHit != null)
        {
            if (_lastHit.gameObject != hit.gameObject)
            {
                ControllerExit();
                _lastHit = hit;
                ControllerEnter();
            }
        }
        else
        {
            _lastHit = hit;
            ControllerEnter();
        }
    }

    void Update()
    {
        // Example: a last hit at 5.0 s with a 0.3 s clear time sends the exit on the first frame
        // after 5.3 s.
        if (_lastHit != null && Time.time - _hitClearTime > _lastHitTime)
            ControllerExit();
    }

    private void ControllerEnter()
    {
        _lastHit.gameObject.SendMessage("OnControllerColliderHit", _lastHit, SendMessageOptions.DontRequireReceiver);
    }

    private void ControllerExit()
    {
        _lastHit.gameObject.SendMessage("OnControllerColliderExit", _lastHit,
                                        SendMessageOptions.DontRequireReceiver);
        _lastHit = null;
    }
}
