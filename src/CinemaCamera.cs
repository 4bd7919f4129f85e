/*
 * Runs a free-flying camera that stands in for the local player. Instance spawns it disabled from
 * a resource prefab and sets the cached transform that SetState and Update rely on. SetState(true)
 * copies the player's camera pose and hides the player, while SetState(false) restores the player
 * and destroys this object. While it is enabled, Update turns mouse and key input into smoothed
 * rotation and movement.
 */
using UnityEngine;

class CinemaCamera : MonoBehaviour
{
    [SerializeField]
    float _mouseSpeed = 1;

    [SerializeField]
    float _moveSpeed = 5;

    [SerializeField]
    float _sprintMult = 2;

    [SerializeField]
    float rotationLerp = 1;

    [SerializeField]
    float movementLerp = 1;    

    [SerializeField]
    float mouseScrollSensitivity = 0.1f;

    float lerpSensitivity = 1;

    Transform _trans;
    Vector2 _currentCamAngles = new Vector2();
    Vector3 _lerpMove;

    static GameObject _instanceObject;
    static CinemaCamera _instance;

    public void SetState(bool state)
    {
        enabled = state;

        // If state is true then lock the cursor
        Screen.lockCursor = state;

        if (state)
        {
            _trans.position = Player.local.cam.camTrans.position;
            _trans.rotation = Player.local.cam.camTrans.rotation;
            Player.local.gameObject.SetActive(false);
        }
        else
        {
            Player.local.gameObject.SetActive(true);
            Destroy(gameObject);
        }
    }

    void Update()
    {
        Screen.lockCursor = true;

        var mouseX = Mathf.Clamp(CInput.Axis("mouseright", "mouseleft"), -224, 224);
        var mouseY = Mathf.Clamp(CInput.Axis("mousedown", "mouseup"), -224, 224);

        _currentCamAngles += new Vector2(mouseX, mouseY) * Time.deltaTime * _mouseSpeed;

        _currentCamAngles.x = ClampAngle(_currentCamAngles.x, -1440, 1440);
        _currentCamAngles.y = ClampAngle(_currentCamAngles.y, -1440, 1440);

        var moveAmount = new Vector3(CInput.Axis("right", "left"), CInput.Axis("jump", "descend"), CInput.Axis("forward", "backward")) * _moveSpeed * Time.deltaTime;

        // Scrolling up raises lerpSensitivity, which scales both smoothing rates, and it is kept
        // between mouseScrollSensitivity and 100.
        lerpSensitivity  += CInput.Axis("mousescrollup", "mousescrolldown") * mouseScrollSensitivity * Time.deltaTime;
        lerpSensitivity = Mathf.Clamp(lerpSensitivity, mouseScrollSensitivity, 100);

        moveAmount *= CInput.Held("walk") ? 1 : _sprintMult;

        var camRotation = Quaternion.Euler(_currentCamAngles.y, _currentCamAngles.x, 0);
        // The Slerp factor is deltaTime × rotationLerp × lerpSensitivity. For example, at 60 fps
        // with both multipliers at 1, about 1/60 of the remaining rotation closes each frame.
        _trans.rotation = Quaternion.Slerp(_trans.rotation, camRotation, Time.deltaTime * rotationLerp * lerpSensitivity);

        _lerpMove = Vector3.Lerp(_lerpMove, moveAmount, Time.deltaTime * movementLerp * lerpSensitivity);
        _trans.Translate(_lerpMove, Space.Self);
    }

    /// <summary>
    /// Wraps the angle by whole turns into the range -360 to 360 before clamping, so 725 becomes 5.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        while (angle < -360)
            angle += 360;

        while (angle > 360)
            angle -= 360;

        return Mathf.Clamp(angle, min, max);
    }

    public static CinemaCamera Instance
    {
        get
        {
            // Unity's overloaded bool test also treats a destroyed instance as missing, so a fresh
            // camera is spawned after SetState(false) destroys the old one.
            if (!_instance)
            {
                _instanceObject = Instantiate(UEx.Resources.Load<GameObject>("Cinema Camera")) as GameObject;
                _instance = _instanceObject.GetComponent<CinemaCamera>();
                _instance._trans = _instanceObject.transform;
                _instance.enabled = false;
            }
            
            return _instance;
        }
    }
}
