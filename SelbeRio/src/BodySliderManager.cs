/*
 * Turns body slider changes and the back button into two events: SliderChanged fires on any slider
 * value change, and BodySlidersDone fires on a mouse-down on backBtn.
 */
using UnityEngine;

public class BodySliderManager : MonoBehaviour
{

    public SliderHandle[] sliders;

    public UnityEngine.GameObject backBtn;

    /// <summary>
    /// Carries no value, so listeners must read the sliders themselves.
    /// </summary>
    public event UnityEngine.Events.UnityAction SliderChanged;
    public event UnityEngine.Events.UnityAction BodySlidersDone;


    // Start is called before the first frame update
    void Start()
    {
        foreach (SliderHandle slider in sliders)
        {
            slider.ValueChanged += Slider_ValueChanged;
        }

        backBtn.AddComponent<EduUtils.Events.MouseEventSystem>().MouseEvent += doBackButtonClick;
        
    }

    void doBackButtonClick(GameObject target, EduUtils.Events.MouseEventType type)
    {
        if (type == EduUtils.Events.MouseEventType.MouseDown)
        {
            // Fires on mouse-down only, and does nothing when no listener is attached.
            if (BodySlidersDone != null) BodySlidersDone();

        }
    }

    void Slider_ValueChanged(float arg0)
    {
        if (SliderChanged != null)
        {
            SliderChanged();
        }
    }
}
