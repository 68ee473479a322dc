/*
 * On Show, writes the score held by the linked RewardIdicator into the high score label.
 */
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic.Rewards
{
    public class HighScoreIndicator : ScreenLogicExtension
    {
        [SerializeField] private TextMeshProUGUI _amount = null;
        [SerializeField] private RewardIdicator _idicator;

        public override void Show()
        {
            _amount.text = "" + _idicator.ScoreValue;
        }
    }
}
