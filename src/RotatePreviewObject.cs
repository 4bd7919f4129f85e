/*
 * Lets the player turn a preview object around its up axis by dragging the mouse. The static
 * rotation carries over, so later instances open at the last dragged angle.
 */
using UnityEngine;

public class RotatePreviewObject : MonoBehaviour
{
    static bool _hasLoadedOriginalRotation = false;
    static Quaternion _prevRotation;
    Vector3 _mouseStart;

    void Start()
    {
        if (!_hasLoadedOriginalRotation)
        {
            _prevRotation = transform.rotation;
            _hasLoadedOriginalRotation = true;
        }
        else
        {
            transform.rotation = _prevRotation;
        }
    }

    void OnMouseDown()
    {
        _mouseStart = Input.mousePosition;
    }

    void OnMouseDrag()
    {
        // Half a degree per pixel, reversed: dragging 20 pixels to the right turns the object -10
        // degrees.
        transform.Rotate(Vector3.up, (Input.mousePosition - _mouseStart).x * -0.5f);
        _mouseStart = Input.mousePosition;
        _prevRotation = transform.rotation;
    }
}
