/*
 * On Awake, keeps one randomly chosen child active and deactivates the rest; integer Range
 * excludes childCount.
 */
using UnityEngine;

public class RandomObject : MonoBehaviour
{
    void Awake()
    {
        int keptIndex = UnityEngine.Random.Range(0, transform.childCount);
        int childIndex = 0;
        foreach (Transform child in transform)
        {
            if (childIndex != keptIndex)
                child.gameObject.SetActive(false);
            ++childIndex;
        }
    }
}
