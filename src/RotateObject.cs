/*
 * Spins the object around rotationAxis in the chosen space at rotationSpeed degrees per second,
 * scaled by Time.deltaTime.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour

{
    Transform trans;
    [SerializeField]
    Vector3 rotationAxis = default(Vector3);
    [SerializeField]
    float rotationSpeed = 1.0f;
    [SerializeField]
    Space rotationSpace = Space.Self;

    void Awake()
    {
        trans = transform;
    }


    void Update()
    {
        trans.Rotate(rotationAxis, rotationSpeed * Time.deltaTime, rotationSpace);
    }
}
