/*
 * Gives each listed transform a random start rotation and a random speed factor from -1 to 1, then
 * spins each one around rotationAxis while its factor drifts.
 */
using UnityEngine;

public class RotateRandomly : MonoBehaviour
{
    public Transform[] transforms;
    public Vector3 rotationAxis;
    public float rotateSpeed;
    float[] rots;

    void Start()
    {
        rots = new float[transforms.Length];
        for (int i = 0; i < transforms.Length; i++)
        {
            transforms[i].localRotation = UnityEngine.Random.rotation;
            rots[i] = UnityEngine.Random.Range(-1f, 1f);
        }
    }

    void Update()
    {
        for (int i = 0; i < transforms.Length; i++)
        {
            // Destroyed or empty entries are skipped each frame.
            if (!transforms[i]) continue;
            transforms[i].RotateAroundLocal(rotationAxis, rots[i] * Time.deltaTime * rotateSpeed);
            // The speed factor follows an unclamped random walk, scaled by Time.deltaTime.
            rots[i] += UnityEngine.Random.Range(-1f, 1f) * Time.deltaTime;
        }
    }
}
