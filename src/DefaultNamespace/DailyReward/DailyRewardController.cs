/*
 * Drives a daily-reward screen. Init takes the Shop (from the inspector or found in the scene) and
 * binds each day container to its array index and to this controller. UpdateUI redraws every
 * container, then sets the slider and the "n/m" label from the shop's daily prize counter.
 * Containers read the shop, sprites, language texts and the reward event through the public
 * properties below. If no Shop is found, Init returns before binding containers and UpdateUI stops
 * after the base call.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using GALMEZA.LanguageSystem;
using UIC;
using UILogic.UIReward;
using UnityEngine;
using UnityEngine.UI;
using RewardEvent = UILogic.UIReward.RewardRewardEvent;

namespace DefaultNamespace.DailyReward
{
    public class DailyRewardController : ScreenLogicExtension
    {
        [Header("General setup")]
        [SerializeField] private DayliRewardContainer[] _containers;
        [SerializeField] private Shop _shop;
        [SerializeField] private Sprite _todayBtn;
        [SerializeField] private Sprite _regularBtn;
        [SerializeField] private LanguageData _todayText;
        [SerializeField] private LanguageData _dayText;

        [Header("Reward info")]
        [SerializeField] private GameObject _regularText = null;
        [SerializeField] private GameObject _collectText = null;
        [SerializeField] private Slider _cakeProgress;
        [SerializeField] private TMPro.TextMeshProUGUI _cakeProgressText;
        
        
        [Header("Events")]
        [SerializeField] private RewardEvent _rewardReceived;

        public Shop Shop => _shop;
        public Sprite TodayBtn => _todayBtn;
        public Sprite RegularBtn => _regularBtn;
        public LanguageData TodayText => _todayText;
        public LanguageData DayText => _dayText;
        public RewardEvent RewardReceived => _rewardReceived;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            // A serialized reference takes priority; the scene search runs only when none was
            // assigned.
            if (_shop == null) _shop = FindObjectOfType<Shop>();

            if (_shop == null)
            {
                DebugMsg("SHOP NULL");
                return;
            }

            // The array index becomes the container's day id, so the array order must match the
            // day order in DailyRewards.
            for (int i = 0; i < _containers.Length; i++)
            {
                _containers[i].Init(this, i);
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            if (_shop == null) return;

            foreach (DayliRewardContainer cont in _containers)
            { cont.UpdateUI(); }

            // Both operands are cast to float so that, for example, a counter of 3 with an amount
            // of 7 gives 0.43 rather than integer 0.
            _cakeProgress.value = (float)_shop.DailyRewards.DailyPrizeCurrentCounter / (float)_shop.DailyRewards.DailyPrizeAmount;
            _cakeProgressText.text = $"{_shop.DailyRewards.DailyPrizeCurrentCounter}/{_shop.DailyRewards.DailyPrizeAmount}";
            // The test is exact equality, so a counter above the amount shows the regular text,
            // not the collect text.
            if (_shop.DailyRewards.DailyPrizeCurrentCounter == _shop.DailyRewards.DailyPrizeAmount)
            {
                _collectText.gameObject.SetActive(true);
                _regularText.gameObject.SetActive(false);
            }
            else
            {
                _collectText.gameObject.SetActive(false);
                _regularText.gameObject.SetActive(true);
            }
            
        }
    }
}
