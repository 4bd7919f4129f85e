/*
 * Exposes a static instance field that stays null until something assigns it.
 */
using UnityEngine;

class RigidbodyImpactSettings : MonoBehaviour
{
    static public RigidbodyImpactSettings instance = null;

    void Awake()
    {

    }
}
