/*
 * Every frame, zeroes the object's y rotation while keeping its x and z rotation.
 */
using UnityEngine;

public class preventYRot : MonoBehaviour {
    void Update() {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
    }
}
