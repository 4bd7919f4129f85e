/*
 * Moves the camera in x and y to follow the mouse, keeping the depth it had at Awake. Each frame
 * its position is recomputed from the mouse, so its starting x and y are discarded.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MainMenuCamera : MonoBehaviour
{
    public float yAdj = 0.25f;
    public float xAdj = 0.25f;

    private float zDepth;
    private Transform trans;
    private Camera   cam;

    private void Awake()
    {
        trans  = transform;
        zDepth = trans.position.z;
        cam    = camera;
    }

    private void Update()
    {
        Vector3 viewportPosition = cam.ScreenToViewportPoint(Input.mousePosition);
        viewportPosition.y =Mathf.Clamp01(viewportPosition.y);
        viewportPosition.x = Mathf.Clamp01(viewportPosition.x);
        Vector3 newPos = new Vector3();
        // The clamped viewport value is centred and scaled. With yAdj 0.25, the top edge (1) gives
        // 0.125, the middle gives 0 and the bottom gives -0.125.
        newPos.y = (viewportPosition.y - .5f) * yAdj;
        newPos.x = (viewportPosition.x - .5f) * xAdj;
        newPos.z = zDepth;
        trans.position = newPos;
    }
}
