/*
 * Caches the attached Rigidbody and removes this component if no Rigidbody is present.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
class RigidbodyImpact : MonoBehaviour
{

    Rigidbody body;

    void Awake()
    {
        body = rigidbody;

        if (!body)
        {
            GameObject.Destroy(this);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
    }

}
