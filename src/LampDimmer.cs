/*
 * Fades a light between off and on intensities along two animation curves scaled by the light's
 * starting intensity, reacting to the day/night controller's DayTime and NightTime events. A
 * switch can be delayed by a random stretched wait. Every new request stops any running delay or
 * fade first, so only one transition is active at a time.
 */
using System.Collections;
using UnityEngine;

public class LampDimmer : MonoBehaviour
{
    [SerializeField]
    AnimationCurve _offAnimation;
    [SerializeField]
    AnimationCurve _onAnimation;
    [SerializeField]
    Light _light;
    [SerializeField]
    bool _switchAtDayEvents = true;
    static DayNightController _dnc;
    float _offTime;
    float _onTime;
    float _defaultIntensity = 1.0f;

    /// <summary>
    /// Each curve's last key value gives the settled intensity, so both curves need at least one
    /// key.
    /// </summary>
    float OnIntensity { get { return _onAnimation[_onAnimation.length - 1].value * _defaultIntensity; } }
    float OffIntensity { get { return _offAnimation[_offAnimation.length - 1].value * _defaultIntensity; } }

    void Awake()
    {
        if (_light == null)
        {
            _light = light;
        }

        if (_light == null)
        {
            enabled = false;
            return;
        }

        // The curves are later multiplied by this value, so the default curves run from 0 to 1.
        _defaultIntensity = _light.intensity;

        if (_offAnimation == null)
        {
            _offAnimation = AnimationCurve.Linear(0, 1, 0.1f, 0);
        }

        if (_onAnimation == null)
        {
            _onAnimation = AnimationCurve.EaseInOut(0, 0, 5.0f, 1);
        }

        // The time of the last key is the length of the fade.
        _offTime = _offAnimation[_offAnimation.length - 1].time;
        _onTime = _onAnimation[_onAnimation.length - 1].time;
    }

    void Start()
    {
        // Static, so all lamps share one controller reference, fetched by the first lamp to start.
        if (_dnc == null)
        {
            _dnc = DayNightController.Instance;
        }

        _dnc.NightTime += OnNightTime;
        _dnc.DayTime += OnDayTime;

        // The initial state skips the fade: off by day, on by night.
        _light.intensity = _dnc.IsDay ? OffIntensity : OnIntensity;
    }

    void OnDestroy()
    {
        // Unsubscribes so the controller no longer calls back into this destroyed lamp.
        _dnc.NightTime -= OnNightTime;
        _dnc.DayTime -= OnDayTime;
    }

    void OnNightTime()
    {
        if (_switchAtDayEvents)
        {
            StopAllCoroutines();
            StartCoroutine(DelayNightOn());
        }
    }

    IEnumerator DelayNightOn()
    {
        // If it is already dark, the lamp switches on at once; otherwise it waits a random integer
        // from 720 to 1259 (integer Range excludes the maximum), passed through StretchTime, in
        // seconds.
        if (!_dnc.IsLight)
        {
            TurnOn();
            yield break;
        }

        float randWaitTime = _dnc.StretchTime(UnityEngine.Random.Range(720, 1260));
        yield return new WaitForSeconds(randWaitTime);
        TurnOn();
    }

    void OnDayTime()
    {
        if (_switchAtDayEvents)
        {
            StopAllCoroutines();
            StartCoroutine(DelayDayOff());
        }
    }

    IEnumerator DelayDayOff()
    {
        if (_dnc.IsLight)
        {
            TurnOff();
            yield break;
        }

        float randWaitTime = _dnc.StretchTime(UnityEngine.Random.Range(900, 1260));
        yield return new WaitForSeconds(randWaitTime);
        TurnOff();
    }

    [ContextMenu("Turn Off")]
    public void TurnOff()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOff());
    }

    [ContextMenu("Turn On")]
    public void TurnOn()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOn());
    }

    IEnumerator FadeOff()
    {
        // evalTime is the end time, so _offTime - (evalTime - Time.time) is the elapsed time; 0.04
        // seconds into a 0.1 second curve, it evaluates at 0.04.
        float evalTime = Time.time + _offTime;
        while (Time.time < evalTime)
        {
            // Each frame eases the light toward the curve's value, scaled by the starting intensity.
            _light.intensity = UEx.MathX.Lerp(_light.intensity, _offAnimation.Evaluate(_offTime - (evalTime - Time.time))
                * _defaultIntensity, Time.deltaTime * 5.0f);
            yield return null;
        }
        // The easing lags behind the curve, so the final value is set outright once the curve's
        // time is up.
        _light.intensity = OffIntensity;
    }

    IEnumerator FadeOn()
    {
        float evalTime = Time.time;
        while (Time.time - evalTime < _onTime)
        {
            _light.intensity = UEx.MathX.Lerp(_light.intensity, _onAnimation.Evaluate(Time.time - evalTime)
                * _defaultIntensity, Time.deltaTime * 5.0f);
            yield return null;
        }
        _light.intensity = OnIntensity;
    }
}
