/*
 * Screen extension for the ad-based free reward track. Each box is bound to one entry of the
 * shop's AdReward rewards. The current level's box is highlighted and the others are faded. While
 * the screen is shown, a timer label showing the time remaining is refreshed every 0.65 seconds.
 * Boxes receive this controller in Init and read the fade sprites, colors and currency icons
 * through its properties.
 */
using Synovik.Meta.Economics;
using TMPro;
using UIC;
using UnityEngine;

namespace UILogic.FreeReward
{
    public class UIFreeRewardController : ScreenLogicExtension
    {
        [SerializeField] private UIFreeRewardBox[] _boxes;
        [SerializeField] private Shop _shop;
        [SerializeField] private Sprite _fadenButton;
        [SerializeField] private Sprite _unFadenButton;
        [SerializeField] private Color _iconFaden;
        [SerializeField] private Color _iconUnFaden;
        [SerializeField] private Sprite _goldIcon;
        [SerializeField] private Sprite _diamondsIcon;
        [SerializeField, Header("Timer")] private TextMeshProUGUI _timerText;
        [SerializeField] private GALMEZA.LanguageSystem.LanguageData _translations;

        public Sprite FadenButton => _fadenButton;
        public Sprite UnFadenButton => _unFadenButton;
        public Color IconFaden => _iconFaden;
        public Color IconUnFaden => _iconUnFaden;
        public Sprite GoldIcon => _goldIcon;
        public Sprite DiamondsIcon => _diamondsIcon;
        public AdReward AdsReward => _shop.AdReward;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // Boxes receive the controller before the shop is resolved below, so AdsReward is only
            // usable from a box's Init when _shop was assigned in the inspector.
            foreach (var box in _boxes)
                box.Init(this);
            // Falls back to the first Shop in the scene; a shop still missing after that is only
            // logged.
            if (_shop == null)
                _shop = FindObjectOfType<Shop>();
            if (_shop == null)
                DebugMsg("SHOP IS NULL");
        }

        public override void Show()
        {
            base.Show();
            // Starts immediately and repeats every 0.65 s until Hide cancels it.
            InvokeRepeating(nameof(UpdateTime), 0, 0.65f);
        }
        public override void UpdateUI()
        {
            base.UpdateUI();
            // The timer is refreshed before the boxes read the current level.
            _shop.AdReward.UpdateTimer();
            // Stops at the shorter of the two arrays, so extra boxes keep their previous content.
            for(int i = 0; i < _boxes.Length && i < _shop.AdReward.Rewards.Length; i++)
            {
                _boxes[i].SetReward(_shop.AdReward.Rewards[i]);
                // The current level's box is unfaded. Earlier boxes get Fade(true), as do all
                // boxes when the level is -1; later boxes get Fade(false). For level 2 with four
                // boxes: true, true, unfaded, false.
                if (_shop.AdReward.CurrentRewardLevel == i)
                    _boxes[i].UnFade();
                else
                    _boxes[i].Fade(_shop.AdReward.CurrentRewardLevel > i || _shop.AdReward.CurrentRewardLevel == -1);
            }
                
        }

        public override void Hide()
        {
            CancelInvoke(nameof(UpdateTime));
            base.Hide();
        }

        private void UpdateTime()
        {
            // Localized caption followed by the remaining seconds as hh:mm:ss; 3725 shows
            // 01:02:05. The hh part is the hours component only, so whole days are not shown.
            _timerText.text = $"{_translations.CurrentText} {System.TimeSpan.FromSeconds(_shop.AdReward.TimeRemain).ToString("hh\\:mm\\:ss")}";
        }
    }
}
