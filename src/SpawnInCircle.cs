/*
 * On Awake, puts each direct child at a random point on a flat disc of Radius around the parent,
 * with y at zero.
 */
using UnityEngine;

public class SpawnInCircle : MonoBehaviour {
    public float Radius = 1f;

    [SerializeField]
    private LayerMask _snapToGround;

    void Awake()
    {
        foreach(Transform childTransform in transform)
        {
            float ang = Mathf.PI*2*Random.Range(0f,1f);

            
            float new_x, new_y, new_z;
            // Two uniform values folded at 1 give r a density that rises linearly, so points
            // spread evenly over the disc's area. For example, 1.4 folds to 0.6.
            float dist = Random.Range(0f, 1f)+ Random.Range(0f, 1f);
            float r = dist > 1 ? 2 - dist : dist;
            r *= Radius;
            new_x = r * Mathf.Cos(ang);
            new_y = 0;
            new_z = r * Mathf.Sin(ang);

            

            childTransform.localPosition = new Vector3(new_x,new_y,new_z);
        }
    }


}
