/*
 * Moves a menu cloud horizontally across a rectangle in local space at a random height and
 * duration, then starts a new crossing with a randomly chosen direction and occasionally mirrors
 * the cloud.
 */
using UnityEngine;

public class MenuCloudMovement : MonoBehaviour
{

    Transform trans;
    [SerializeField] Vector2 topRight = Vector2.one;
    [SerializeField] Vector2 bottomLeft = Vector2.zero;
    [SerializeField] float maxAcrossTime = 20;
    [SerializeField] float minAcrossTime = 15;

    Vector2 startPos;
    Vector2 endPos;
    float startTime;
    float transTime;

    void Start()
    {
        trans = transform;
        ResetAnimation();
        // Backdating by half the duration makes the first crossing begin at its midpoint rather
        // than at an edge.
        startTime -= transTime / 2;
    }

    void Update()
    {
        float frac = (Time.time - startTime) / transTime;
        // Z is kept as it is; Vector3.Lerp clamps frac, so the cloud rests at the end point until
        // the reset below.
        trans.localPosition = Vector3.Lerp(new Vector3(startPos.x, startPos.y, trans.localPosition.z), new Vector3(endPos.x, endPos.y, trans.localPosition.z), frac);
        if (frac >= 1)
        {
            ResetAnimation();
        }
    }

    void ResetAnimation()
    {
        transTime = UnityEngine.Random.Range(minAcrossTime, maxAcrossTime);
        startTime = Time.time;

        bool rightToLeft = ExtRandom<bool>.SplitChance();
        float y = UnityEngine.Random.Range(bottomLeft.y, topRight.y);
        if (rightToLeft)
        {
            startPos = new Vector2(topRight.x, y);
            endPos = new Vector2(bottomLeft.x, y);
        }
        else
        {
            startPos = new Vector2(bottomLeft.x, y);
            endPos = new Vector2(topRight.x, y);
        }

       bool flipX = ExtRandom<bool>.Chance(1, 10);
       if (flipX)
       {
           // Mirrors the x scale relative to the current one, so a second flip restores it.
           trans.localScale = Vector3.Scale(trans.localScale, new Vector3(-1, 1, 1));
       }
    }
}
