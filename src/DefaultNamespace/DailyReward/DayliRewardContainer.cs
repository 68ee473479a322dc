/*
 * Draws one day slot of the daily reward list from the Shop's DailyRewards state, reached through
 * the controller that bound it. UpdateUI sends days before CurrentDay to Fade and all others to
 * UnFade. UnFade shows the "today" look only when the previous day was the last one received and a
 * reward is pending, and otherwise falls back to Fade. Fade and UnFade are virtual so that
 * subclasses can restyle the slot. Clicking collect claims this index's reward, raises the
 * controller's event, registers the receipt and redraws.
 */
using Synovik.Meta.Economics;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.DailyReward
{
    public class DayliRewardContainer : UIContainer
    {
        [Header("General Setup")]
        [SerializeField] protected GameObject _completed;
        [SerializeField] private GameObject _fade;
        [SerializeField] private Button _collect;
        [SerializeField] private Image _collectImage;
        [SerializeField] private TextMeshProUGUI _day;
        /// <summary>
        /// The serialized value is replaced by the index passed to Init(controller, id).
        /// </summary>
        [SerializeField] protected int _id;

        protected DailyRewardController Controller;

        protected virtual Sprite TodayBtn => Controller.TodayBtn;
        protected virtual Sprite RegularBtn => Controller.RegularBtn;
        protected GameObject FadeObject => _fade;

        /// <summary>
        /// For example, LastRecievedDay 2 marks ids 0, 1 and 2 as completed.
        /// </summary>
        protected bool Completed => Controller.Shop.DailyRewards.LastRecievedDay >= _id;

        public override void Init()
        {
            base.Init();
            _collect.onClick.AddListener(CollectReward);
        }

        /// <summary>
        /// This must run before UpdateUI or CollectReward, because both dereference Controller.
        /// </summary>
        public void Init(DailyRewardController controller, int id)
        {
            Controller = controller;
            _id = id;
            Init();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            if (_id < Controller.Shop.DailyRewards.CurrentDay)
            {
                Fade();
                return;
            }

            UnFade();
        }

        protected virtual void Fade()
        {
            _completed.gameObject.SetActive(Completed);
            _fade.gameObject.SetActive(Completed);

            _collectImage.sprite = RegularBtn;
            _day.text = $"{Controller.DayText.CurrentText} {_id + 1}";
        }

        protected virtual void UnFade()
        {
            if (Completed)
            {
                Fade();
                return;
            }

            // For example, with LastRecievedDay 2, id 3 gets the today sprite and text only while
            // HasReward is true.
            if (Controller.Shop.DailyRewards.LastRecievedDay == _id - 1 && Controller.Shop.DailyRewards.HasReward)
            {
                _fade.gameObject.SetActive(false);
                _collectImage.sprite = Controller.TodayBtn;

                _completed.gameObject.SetActive(Completed);
                _day.text = Controller.TodayText.CurrentText;
            }
            else Fade();
        }

        public void CollectReward()
        {
            // Only the slot whose id equals CurrentDay responds to a click.
            if (Controller.Shop.DailyRewards.CurrentDay != _id) return;

            if (!Controller.Shop.DailyRewards.HasReward)
            {
                Fade();
                return;
            }

            // The bounds and null check keep a short or sparse DailyRewardsList from throwing and
            // log the missing id instead.
            if (Controller.Shop.DailyRewards.DailyRewardsList.Count <= _id || Controller.Shop.DailyRewards.DailyRewardsList[_id] == null)
            {
                Fade();
                Debug.Log($"Daily reward with id:{_id} is <color=red>NULL</color>");
                return;
            }

            // The reward is received and announced before RegisterRewardRecieve, so the closing
            // Fade draws the updated received state.
            Controller.Shop.DailyRewards.DailyRewardsList[_id].Recieve();
            Controller.RewardReceived.Invoke(Controller.Shop.DailyRewards.DailyRewardsList[_id]);
            Controller.Shop.DailyRewards.RegisterRewardRecieve();
            Fade();
        }
    }
}
