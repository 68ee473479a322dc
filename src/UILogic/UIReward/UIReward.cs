/*
 * Declares inspector-visible UnityEvent subclasses that carry a RewardPair or a Reward, a plain
 * gold and diamonds pair, and a container that shows a controller's gold and diamond amounts. Init
 * must supply the controller before UpdateUI reads it. Each label is optional and shows "x "
 * followed by the shortened amount.
 */
using System;

using Synovik.Meta.Chests;
using Synovik.Meta.Economics;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UILogic.UIReward {
    /// <summary>
    /// A concrete non-generic subclass marked Serializable is what lets Unity show and save a
    /// UnityEvent with an argument in the inspector.
    /// </summary>
    [Serializable]
    public class RewardPairEvent : UnityEvent<RewardPair> { }

    [Serializable]
    public class RewardRewardEvent : UnityEvent<Reward> { }

    public struct RewardPair {
        public int gold, diamonds;

        public RewardPair(int gold, int diamonds) {
            this.gold = gold;
            this.diamonds = diamonds;
        }
    }

    public class UIRewardContainer : UIContainer {
        [SerializeField]
        private TextMeshProUGUI _goldAmount;

        [SerializeField]
        private TextMeshProUGUI _diamondsAmount;

        private UIRewardController _controller;

        public void Init(UIRewardController controller) {
            _controller = controller;
        }

        public override void UpdateUI() {
            // Each label is updated on its own, so a container can show only gold, only diamonds,
            // or both.
            if (_goldAmount != null) {
                _goldAmount.text = "x " + UICurrencyPanel.Shorten(_controller.Gold);
            }
            if (_diamondsAmount != null) {
                _diamondsAmount.text = "x " + UICurrencyPanel.Shorten(_controller.Diamonds);
            }
        }
    }
}
