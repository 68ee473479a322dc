/*
 * Binds a slider to the quality level; the slider starts at the current level, and its value is
 * truncated to an int when applied.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UILogic
{
    public class UIQualitySettings : MonoBehaviour
    {
        [SerializeField] private Slider _slider;

        void Awake()
        {
            _slider.onValueChanged.AddListener(SetQuality);
            _slider.value = QualitySettings.GetQualityLevel();
        }

        private void SetQuality(float value)
        {
            QualitySettings.SetQualityLevel((int)value);
        }
    }
}
