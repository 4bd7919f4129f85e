/*
 * Once, on Awake, casts a ray down the local up axis from 0.1 above the pivot and, on a hit within
 * 1 unit, tilts the object to the surface normal.
 */
using UnityEngine;

public class OrientToSurface : MonoBehaviour
{
    Transform _transform;
    [SerializeField]
    LayerMask _layerMask;

    void Awake()
    {
        _transform = transform;

        Ray ray = new Ray(_transform.position + _transform.up * 0.1f, -_transform.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1, _layerMask))
        {
            // Prepending the from-to rotation keeps the object's existing heading around its new
            // up.
            _transform.rotation = Quaternion.FromToRotation(_transform.up, hit.normal) * _transform.rotation;
        }
    }
}
