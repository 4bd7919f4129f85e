/*
 * Fades a renderer each frame by setting the alpha of one colour property from a curve. The curve
 * is read at the day-night controller's normalized time, and the original RGB is kept.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class StarCloudDayNight : MonoBehaviour {
    [SerializeField]
    private string _materialProperty = "_TintColor";

    private Material _renderMat;
    [SerializeField]
    private AnimationCurve _visibility;
    private Color _origiColor;
    private DayNightController _dnc;

    void Awake()
    {
        // The renderer.material accessor returns this renderer's own material instance, so other
        // objects sharing the material do not fade.
        _renderMat = renderer.material;
        _origiColor = _renderMat.GetColor(_materialProperty);
    }

    void Start()
    {
        _dnc = DayNightController.Instance;
    }

    void Update()
    {
        // The curve's output becomes alpha directly, so its values are meant to lie between 0 and
        // 1.
        float Visibility = _visibility.Evaluate(_dnc.NormalizedTime);

        Color targetColor = _origiColor;
        targetColor.a = Visibility;
        _renderMat.SetColor(_materialProperty, targetColor);

    }


}
