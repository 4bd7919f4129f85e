using UnityEngine;

public class RandomObject : MonoBehaviour
{
    void Awake()
    {
        // The upper bound of the int Range is exclusive, so exactly one child stays active; with
        // no children nothing happens.
        int obj = UnityEngine.Random.Range(0, transform.childCount);
        int it = 0;
        foreach (Transform child in transform)
        {
            if (it != obj)
                child.gameObject.SetActive(false);
            ++it;
        }
    }
}
