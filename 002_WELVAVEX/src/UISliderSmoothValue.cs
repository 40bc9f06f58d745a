/*
 * Animates the UISlider on the same GameObject linearly from a start to an end value over a
 * duration, updating at most every 0.01 seconds, then removes itself. StartSliderSmoothValue must
 * run first, since Update reads the slider it fetches.
 */
using UnityEngine;

/// <summary>
/// 进度条数值平滑变化
/// </summary>
public class UISliderSmoothValue : MonoBehaviour
{
    private UISlider uiSlider;
    private float startValue;
    private float endValue;
    private float startTime;
    private float duration;
    private bool isFullShow;

    /// <summary>
    /// 由当前值平滑过度到结束值
    /// </summary>
    public void StartSliderSmoothValue(float startValue, float endValue, float duration, bool _isFullShow = false)
    {
        this.startValue = startValue;
        this.endValue = endValue;
        this.duration = duration;
        isFullShow = _isFullShow;
        uiSlider = gameObject.GetComponent<UISlider>();
        uiSlider.value = startValue;
        startTime = Time.time;
        if (endValue < 0.02f)
        {
            this.endValue += 0.001f;
        }
    }

    private const float updateInterval = 0.01f;
    private float LastUpdateTime;
    void Update()
    {
        if (Time.time - LastUpdateTime > updateInterval)
        {
            LastUpdateTime = Time.time;
            // With start 0.2, end 0.8 and duration 2, one second in gives 0.2 + 0.6 * 1 / 2 = 0.5.
            float tempValue = startValue + (endValue - startValue) * (Time.time - startTime) / duration;
            if (tempValue <= endValue)
            {
                //取余防止超过1
                uiSlider.value = tempValue % 1;
            }
            else
            {
                //取余防止超过1
                uiSlider.value = endValue % 1;

                if (isFullShow)
                {                    
                    // An end of exactly 1 wraps to 0 under % 1, so isFullShow shows it full.
                    if (endValue % 1 == 0)
                        uiSlider.value = 1;
                }

                Destroy(this);
            }
        }
    }
}
