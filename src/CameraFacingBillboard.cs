/*
 * Reorients its object in each LateUpdate against the main camera. By default it points away from
 * the camera and uses the camera's up vector. Otherwise it turns by yaw and then pitch toward the
 * camera.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{

    private Transform trans;
    public bool followCameraUp = true;
    void Awake()
    {
        trans = transform;
    }
    void LateUpdate()
    {
   
        if (Camera.main == null) return;
        Transform Camtrans = Camera.main.transform;	
        if(followCameraUp)
        {
            // The target is the camera position mirrored through this object, so forward points
            // straight away from the camera.
            trans.LookAt(trans.position - (Camtrans.position - trans.position), Camtrans.up);
            return;
        }
        // The pitch is taken after the yaw is applied, so it is measured against the turned axes.
        float yawAngle = UEx.Vector3X.AngleAroundAxis(trans.forward, Camtrans.position - trans.position, trans.up);
        trans.Rotate(Vector3.up, yawAngle, Space.Self);
        float pitchAngle = UEx.Vector3X.AngleAroundAxis(trans.forward, Camtrans.position - trans.position, trans.right);
        trans.Rotate(Vector3.right, pitchAngle, Space.Self);
    }
}
