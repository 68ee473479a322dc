/*
 * Popup for pending gold and diamond rewards, reached through a static Instance that Init sets.
 * RegisterReward ignores zero rewards, adds to the pending totals and asks the screen to show.
 * Show activates one of three panels: diamonds only, gold only, or both. With nothing pending,
 * Show resets the screen stack instead. Hide closes the panel and clears the totals.
 */
using Synovik.Audio;

using GALMEZA.Logger;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.UI;

namespace UILogic.UIreward2 {
    public class UIRewardPopUp : ScreenLogicExtension {
        public static UIRewardPopUp Instance;

        [SerializeField]
        private TextMeshProUGUI _goldText;
        [SerializeField]
        private TextMeshProUGUI _diamondsText;

        [SerializeField]
        private TextMeshProUGUI _mixedGold;
        [SerializeField]
        private TextMeshProUGUI _mixedDiamonds;

        [SerializeField]
        private GameObject _goldGO;
        [SerializeField]
        private GameObject _diamondsGO;
        [SerializeField]
        private GameObject _mixedGo;

        public int Gold;
        public int Diamonds;

        /// <summary>
        /// This holds the panel that was last activated, so it can be turned off before another is
        /// chosen or when the popup hides.
        /// </summary>
        private GameObject _last;

        public override void Init(UIScreen screen) {
            Instance = this;
            base.Init(screen);
        }

        public override void Show() {
            // The previous panel is turned off first, so two panels are never active together.
            if (_last != null && _last.activeSelf) {
                _last.gameObject.SetActive(false);
            }

            // For example, with Gold 0 and Diamonds 5 the diamonds panel shows "x 5", and with
            // Gold 10 and Diamonds 5 the mixed panel shows both.
            if (Gold == 0 && Diamonds == 0) {
                Core.ResetStack();
                return;
            }

            if (Gold == 0) {
                ShowDiamonds();
                return;
            }

            if (Diamonds == 0) {
                ShowGold();
                return;
            }
            ShowMixed();
        }

        private void ShowGold() {
            _goldText.text = $"x {Gold}";
            _goldGO.SetActive(true);
            _last = _goldGO;
        }

        private void ShowDiamonds() {
            _diamondsText.text = $"x {Diamonds}";

            _diamondsGO.SetActive(true);
            _last = _diamondsGO;
        }

        private void ShowMixed() {
            _mixedGold.text = $"x {Gold}";
            _mixedDiamonds.text = $"x {Diamonds}";

            _mixedGo.SetActive(true);
            _last = _mixedGo;
        }

        public static void RegisterReward(int gold, int diamonds) {
            if (gold == 0 && diamonds == 0) {
                Log.Write("ZERO ZERO REWARD");
                return;
            }

            if (Instance != null) {
                // Rewards add up until Hide clears them. Registering 10 gold and then 5 diamonds
                // leaves totals of 10 and 5, which the mixed panel shows the next time Show runs.
                Instance.Gold += gold;
                Instance.Diamonds += diamonds;
                Instance.ShowSelf();
            } else {
                // Without an Instance the reward is only logged and is not kept.
                Log.Write("PIZDA NULL REWARD INSTANCE");
            }
        }

        public override void Hide() {
            if (_last != null) {
                _last.gameObject.SetActive(false);
            }
            // The totals are cleared here, so the next registration starts from zero.
            Gold = 0;
            Diamonds = 0;
            base.Hide();
        }
    }
}
