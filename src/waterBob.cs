/*
 * Applies an upward buoyancy force to the Rigidbody at an offset point while that point is below
 * waterLevel + floatHeight.
 */
using UnityEngine;

public class waterBob : MonoBehaviour {
    public float waterLevel;
    public float floatHeight;
    public Vector3 buoyancyCentreOffset;
    public float bounceDamp;

    void FixedUpdate() {
        Vector3 actionPoint = transform.position + transform.TransformDirection(buoyancyCentreOffset);
        // The factor is 1 at the water level and 0 at floatHeight above it: with level 0 and
        // height 2, y = 1 gives 0.5.
        float forcefactor = 1f - ((actionPoint.y - waterLevel) / floatHeight);

        if (forcefactor > 0f) {
            // Upward velocity times bounceDamp is subtracted from the factor, which damps bobbing.
            Vector3 uplift = -Physics.gravity * (forcefactor - rigidbody.velocity.y * bounceDamp);
            rigidbody.AddForceAtPosition(uplift, actionPoint);
        }
    }
}
