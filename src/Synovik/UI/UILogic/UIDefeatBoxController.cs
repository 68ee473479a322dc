/*
 * Runs the defeat box. When the player dies its screen is shown, unless the _kostyl screen is
 * active, in which case the game stops and the stack resets. While shown, a slider counts down in
 * real time, and reaching zero exits the run. Exiting registers the reward through RewardCaller,
 * stops the game and resets this screen's and the main screen's stacks. The player can instead pay
 * to restart or restart through the ad path, and both stop the countdown.
 */
using Synovik.Core;
using Synovik.Meta.Data;
using UnityEngine;
using UnityEngine.UI;
using UIC;
using UILogic;

namespace Synovik.UI.UILogic
{
    public class UIDefeatBoxController : ScreenLogicExtension
    {
        [SerializeField] private Text _cost;
        [SerializeField] private Text _total;

        [SerializeField] private Button _restart;
        [SerializeField] private Button _adRestart;
        [SerializeField] private Button _exit;
        [SerializeField] private Slider _waitSlider;
        [SerializeField] private float _time;
        [SerializeField] private int _steps;

        [SerializeField] private UIScreen _main;
        [SerializeField] private UIPMRewardCaller _rewardCaller;
        [SerializeField] private UIScreen _kostyl;
        private bool _paused;
        private float _currentTime;
        private Coroutine _sliderCoroutine;

        public void Stop()
        {
            _paused = true;
        }

        public void Continue()
        {
            _paused = false;
        }

        /// <summary>
        /// Resolved lazily: first the serialized field, then an extension on the parent screen,
        /// then any instance in the scene. If all fail it logs and returns null, which Exit
        /// tolerates.
        /// </summary>
        public UIPMRewardCaller RewardCaller
        {
            get
            {
                if (_rewardCaller == null)
                    _rewardCaller = Parent.GetExtension<UIPMRewardCaller>();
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
            GameManager.PlayerDied += OnPlayerCharacterOnDied;
            
            _restart.onClick.AddListener(Restart);
            _exit.onClick.AddListener(Exit);
            
        }

        private void OnDestroy()
        {
            GameManager.PlayerDied -= OnPlayerCharacterOnDied;
        }

        private void OnPlayerCharacterOnDied()
        {
            if (_kostyl == null)
            {
                Parent.ShowSelf();
                return;
            }

            if (!_kostyl.Active)
            {
                Parent.ShowSelf();
                return;
            }
            
            GameManager.StopGame();
            Core.ResetStack();
        }

        public override void Show()
        {
            base.Show();
            StartSlider();
        }

        public override void Hide()
        {
            base.Hide();
            StopCoroutine(_sliderCoroutine);
        }

        public void StopSlider()
        {
            StopCoroutine(_sliderCoroutine);
        }

        public void StartSlider()
        {
            // Resets the slider, elapsed time and pause flag, so a restarted countdown begins
            // again from full.
            _waitSlider.value = 0;
            _currentTime = 0;
            _paused = false;
            _sliderCoroutine = StartCoroutine(WaitSliderCoroutine());
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            _cost.text = UICurrencyPanel.Shorten(GameManager.RestartCost);
            _total.text = UICurrencyPanel.Shorten(PlayerDataManager.Instance.Diamonds);
            
            _restart.interactable    = GameManager.CanRestart;
            _adRestart.interactable  = GameManager.CanRestartForAd;
        }

        /// <summary>
        /// Step-wise variant for Invoke-driven timing. Each call lowers the slider one step, and
        /// once elapsed time reaches _time it exits and cancels any repeating invoke of itself.
        /// </summary>
        public void WaitSlider()
        {
            if (_currentTime >= _time)
            {
                Exit();
                CancelInvoke("WaitSlider");
            }

            _waitSlider.value = 1 - _currentTime / _time;
            _currentTime += _time / _steps;
        }

        /// <summary>
        /// Each step lasts _time/_steps real seconds, unaffected by time scale. With _time 5 and
        /// _steps 10, the value drops by 0.1 every 0.5 s from 1 to 0.1, and the loop ends when
        /// elapsed time reaches 5. While paused, steps pass without advancing time.
        /// </summary>
        private System.Collections.IEnumerator WaitSliderCoroutine()
        {
            
            while (_currentTime < _time)
            {
                if (_paused)
                {
                    yield return new WaitForSecondsRealtime(_time / _steps);
                    continue;
                }
                _waitSlider.value = 1 - _currentTime / _time;
                _currentTime += _time / _steps;
                yield return new WaitForSecondsRealtime(_time / _steps);
            }
            // Exit fires only if the defeat screen is still up when the countdown finishes.
            if (Parent.Active)
            {
                Exit();
            }
        }

        private void Restart()
        {
            // A paid restart does nothing when GameManager reports it cannot restart. The ad path
            // below has no such check and passes true to RestartRun.
            if (GameManager.CanRestart)
            {
                GameManager.RestartRun(false);
                StopCoroutine(_sliderCoroutine);
                Core.ResetStack();
            }
        }

        public void RestartAd()
        {
            GameManager.RestartRun(true);
            StopCoroutine(_sliderCoroutine);
            Core.ResetStack();
        }

        private void Exit()
        {
            if (RewardCaller != null)
            {
                RewardCaller.RegisterReward();
            }
            GameManager.StopGame();
            Core.ResetStack();
            _main.Core.ResetStack();
        }
    }
}
