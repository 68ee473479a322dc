/*
 * Writes the current score to a text label every frame, showing No GM while GameStatistics is
 * null.
 */
using static Synovik.Core.GameManager;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class UIPlaymodeScore : ScreenLogicExtension
    {
        [SerializeField] private Text _value;

        private void Update()
        {
            _value.text = GameStatistics != null ? GameStatistics.Score.ToString() : "No GM";
        }
    }
}
