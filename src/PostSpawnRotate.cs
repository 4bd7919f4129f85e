/*
 * Applies a fixed local rotation once when the object starts.
 */
using UnityEngine;

public class PostSpawnRotate : MonoBehaviour
{
    [SerializeField] private Vector3 _rotate;
	void Start () {
        transform.Rotate(_rotate, Space.Self);
    }
}
