/*
 * Pause screen during play: showing it pauses the game and hiding it resumes play. Its exit button
 * registers the run's reward, stops the game and returns to the main screen.
 */
using Synovik.Core;
using UIC;
using UnityEngine;
using UnityEngine.UI;
using Synovik.UI.UILogic;

namespace UILogic
{
    public class UIPlayModePauseNav : ScreenLogicExtension
    {
        [SerializeField] private Button _exit;
        [SerializeField] private UIScreen _mainScreen;
        [SerializeField] private UIPMRewardCaller _rewardCaller;

        /// <summary>
        /// Resolved lazily: first the serialized reference, then the parent screen's extension,
        /// then a scene search. It can still return null after logging.
        /// </summary>
        public UIPMRewardCaller RewardCaller
        {
            get
            {
                if(_rewardCaller == null)
                {
                    _rewardCaller = Parent.GetExtension<UIPMRewardCaller>();
                }
                if (_rewardCaller == null)
                {
                    _rewardCaller = FindObjectOfType<UIPMRewardCaller>();
                }
                if (_rewardCaller == null)
                {
                    DebugMsg("<color=red>NULL REWARD CALLER</color>");
                }

                return _rewardCaller;
            }
            set
            {
                _rewardCaller = value;
            }
        }

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            _exit.onClick.AddListener(Exit);
        }

        private void Exit()
        {
            RewardCaller.RegisterReward();
            GameManager.StopGame();
            // Set before the main screen is shown, so any later Hide does not resume the stopped
            // game.
            _isExiting = true;
            _mainScreen.ShowSelf();

            Core.ResetStack();
        }

        private bool _isExiting = false;

        public override void Show()
        {
            // Cleared on every show, so the next close resumes play again.
            _isExiting = false;
            GameManager.PauseGame();
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();

            if (!_isExiting)
            {
                GameManager.ContinueGame();
            }
        }
    }
}
