/*
 * Moves the object from its current position to the point in a SkillMessage each time PerformSkill
 * runs. The pace follows an AnimationCurve sampled over _performTime seconds, and Update sets the
 * position every frame, so any other movement of this transform is overwritten.
 */
using UnityEngine;

public class AnimateToSkillTarget : MonoBehaviour
{

    private float _beginTime;

    [SerializeField]
    private float _performTime = 0.5f;
    [SerializeField]
    private AnimationCurve _curve;

    private Vector3 _startPos;
    private Vector3 _finalPos;

    private Transform _transform;

    void Awake()
    {
        _transform = transform;
        // Until a skill is performed the object stays where it was spawned.
        _startPos = _finalPos = _transform.position;
    }

    void PerformSkill(SkillMessage msg)
    {
        _beginTime = Time.time;
        _startPos = transform.position;
        _finalPos = msg.Target;
    }

    void Update()
    {
        // Normalised elapsed time, for example 0.25 s after PerformSkill with _performTime 0.5
        // samples the curve at 0.5; the curve value then blends start to target.
        float lerp = _curve.Evaluate((Time.time - _beginTime) / _performTime);
        _transform.position = Vector3.Lerp(_startPos, _finalPos, lerp);
    }
}
