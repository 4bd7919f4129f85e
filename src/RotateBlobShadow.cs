/*
 * Each frame keeps a projector pointing straight down beneath its parent, following the parent's
 * yaw, and enables it only within 20 units of the camera.
 */
using UnityEngine;

public class RotateBlobShadow : MonoBehaviour

{
    void Update()
    {
        transform.eulerAngles = new Vector3(-90, transform.parent.eulerAngles.y, 0);
        transform.position = transform.parent.position + Vector3.down * 3.0f + transform.up * 0.15f;
        gameObject.GetComponent<Projector>().enabled = Vector3.Distance(CameraCache.Main.transform.position, transform.position) < 20;
    }
}
