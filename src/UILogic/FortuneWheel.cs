/*
 * Runs a prize wheel: a spin first asks the shop's lottery for a reward, through the ad path
 * (Spin) or the diamond path (SpindDiamonds), then a coroutine turns the wheel so it stops on that
 * reward's slot. The rolled reward waits in _reward and is granted once, either when the animation
 * ends or when the screen is hidden or disabled mid-spin. _lock keeps new spins out while one is
 * animating. UpdateUI and the once-a-second AdTimer read lottery availability to enable or grey
 * out the buttons and to set the header.
 */
using Synovik.Audio;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;
using Synovik.Meta.Economics;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UILogic
{
    public class FortuneWheel : ScreenLogicExtension
    {
        [Header("Screen data")]
        [SerializeField] private Button _spinButton;
        [SerializeField] private Button _crystalsSpin;
        [SerializeField] private TextMeshProUGUI _spinPrice;
        [SerializeField] private RectTransform _wheel;
        [SerializeField] private Shop _shop;
        /// <summary>
        /// One object per wheel slot, indexed by reward Id; the won slot's object stays on until
        /// the next spin starts.
        /// </summary>
        [SerializeField] private GameObject[] _highlighters;
        [SerializeField] private AudioClip _roolSound;

        [Header("Spin setup")]
        [SerializeField] private float _accelerationTime = 5;
        [SerializeField] private float _decelerationTime = 5;
        [SerializeField] private float _acceleration = 100;

        [Header("Fade/Unfade")]
        [SerializeField] private GameObject _wheelFade;
        [SerializeField] private GameObject _wheelParticles;
        [SerializeField] private TextMeshProUGUI _header;
        [SerializeField] private LotteryButtonFadeoutData _adSpinButtonData;
        [SerializeField] private LotteryButtonFadeoutData _crystalsSpinButtonData;
        [SerializeField] private Sprite _activeBtn;
        [SerializeField] private Sprite _inactiveBtn;
        [SerializeField, Range(0, 1)] private float _buttonsFade;
        [SerializeField] private GALMEZA.LanguageSystem.LanguageData _tryUrLuck;

        [Header("Events")]
        [SerializeField] private UnityEvent _onRollStarted;
        [SerializeField] private UnityEvent _onRollEnded;

        /// <summary>
        /// Set inside the coroutine before its first yield, so it is already true when Spin or
        /// SpindDiamonds returns.
        /// </summary>
        private bool _lock = false;
        /// <summary>
        /// Rolled but not yet granted; TryReceiveReward grants and clears it, so no reward is
        /// granted twice.
        /// </summary>
        private Reward _reward;
        private int _prevRewardId;
        private AudioObject _audio;
        private Coroutine _spinRoutine;

        public override void Init(UIScreen screen)
        {
            if (_shop == null)
            {
                _shop = FindObjectOfType<Shop>();
            }

            base.Init(screen);
            _crystalsSpin.onClick.AddListener(SpindDiamonds);
        }

        public override void Show()
        {
            InvokeRepeating("AdTimer", 0, 1f);
            UpdateUI();
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            if (_shop.Lottery.CanRollForDiamonds || _shop.Lottery.CanRollForAd)
            {
                UnFade();
            }
            else
            {
                Fade();
            }

            _spinPrice.text = _shop.Lottery.DiamondRollPrice.ToString();
        }

        public void Spin()
        {
            if (_lock)
            {
                return;
            }

            AdRoll();
        }

        private void AdRoll()
        {
            // The lottery picks the reward before any animation, and the wheel only shows it. Ad
            // availability is read again after the roll to restyle the ad button.
            _reward = _shop.Lottery.RollForAd();
            if (_shop.Lottery.CanRollForAd)
            {
                _adSpinButtonData.ApplyData(_activeBtn, 1);
            }
            else
            {
                _adSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            }

            _spinRoutine = StartCoroutine(WheelSpinner());
        }

        public void SpindDiamonds()
        {
            if ((_lock) || (!_shop.Lottery.CanRollForDiamonds))
            {
                return;
            }

            _reward = _shop.Lottery.RollForDiamonds();
            // Read again after the roll, so the button stops taking clicks once diamond spins run
            // out.
            _crystalsSpin.interactable = _shop.Lottery.CanRollForDiamonds;

            _spinRoutine = StartCoroutine(WheelSpinner());
        }

        private IEnumerator WheelSpinner()
        {
            // Without a reward nothing happens: no event, sound, lock or rotation.
            if (_reward == null)
            {
                yield break;
            }

            _onRollStarted.Invoke();
            _audio = AudioManager.PlayInBackground(_roolSound);
            _highlighters[_prevRewardId].SetActive(false);

            const int ItemStep = 60;
            const int FullTurn = 360;

            // Slots are 60 degrees apart and one extra full turn is added: Id 2 gives 2 * 60 + 360
            // = 480.
            float targetAngle = _reward.Id * ItemStep + FullTurn;
            _prevRewardId = _reward.Id; 

            _lock = true;
            float time = 0;
            float x0 = _wheel.transform.rotation.eulerAngles.z % FullTurn;

            float v0 = 200;
            while (time <= _accelerationTime)
            {
                _wheel.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Xt(time, x0, v0, _acceleration));
                time += Time.deltaTime;
                yield return null;
            }

            time = 0;
            // The slowdown starts at _accelerationTime * _acceleration and loses that speed
            // evenly, reaching zero at _decelerationTime.
            v0 = _accelerationTime * _acceleration;
            float deceleration = -v0 / _decelerationTime;

            {
                // Расчёт конечного угла

                x0 = (targetAngle - Xt(_decelerationTime, 0, v0, deceleration) % FullTurn) % FullTurn;
            }

            // x0 was just chosen so that x0 plus the slowdown distance equals targetAngle mod 360.
            // With the defaults, v0 = 500 and deceleration = -100. The distance is 500 * 5 - 100 *
            // 25 / 2 = 1250, which is 170 mod 360. For target 480, x0 = 310, and the wheel ends at
            // 1560, which is 120 degrees, slot 2.
            while (time <= _decelerationTime)
            {
                _wheel.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Xt(time, x0, v0, deceleration) % FullTurn);
                time += Time.deltaTime;
                yield return null;
            }

            _highlighters[_prevRewardId].SetActive(true);
            _onRollEnded.Invoke();
            // Granting before UpdateUI lets the refresh see the lottery state after the reward;
            // _lock is cleared only after that.
            TryReceiveReward();
            UpdateUI();
            _lock = false;
        }

        /// <summary>
        /// Angle after t seconds under constant acceleration a: x0 + v0 * t + a * t * t / 2.
        /// </summary>
        private float Xt(float t, float x0, float v0, float a)
        {
            return x0 + v0 * t + a * t * t / 2;
        }

        public override void Hide()
        {
            if (_audio != null)
            {
                _audio.Stop();
                _audio = null;
            }

            // Stopping the coroutine skips its final steps, so the pending reward is granted here
            // instead.
            StopSpin();

            TryReceiveReward();

            CancelInvoke("AdTimer");
            _lock = false;
            _wheelParticles.gameObject.SetActive(false);

            base.Hide();
        }

        /// <summary>
        /// Repeats Hide's cleanup when the component is disabled; since _reward is cleared once
        /// granted, running both grants nothing twice.
        /// </summary>
        private void OnDisable()
        {
            if (_audio != null)
            {
                _audio.Stop();
                _audio = null;
            }

            StopSpin();

            TryReceiveReward();

            CancelInvoke("AdTimer");
            _lock = false;
        }

        private void StopSpin()
        {
            if (_spinRoutine != null)
            {
                StopCoroutine(_spinRoutine);
                _spinRoutine = null;
            }
        }

        private void TryReceiveReward()
        {
            if (_reward == null)
            {
                return;
            }

            _reward.Recieve();
            _reward = null;
        }

        private void AdTimer()
        {
            if (!_shop.Lottery.CanRollForAd)
            {
                // While ad spins are unavailable the header counts down the wait, for example 3725
                // seconds shows 01:02:05.
                _header.text = System.TimeSpan.FromSeconds(_shop.Lottery.AdRollWaitTime).ToString(@"hh\:mm\:ss");
            }
            else
            {
                _header.text = _tryUrLuck.CurrentText;
            }
        }

        /// <summary>
        /// Used when neither kind of spin is available: both buttons get the inactive sprite and
        /// _buttonsFade alpha, and both stop taking clicks.
        /// </summary>
        void Fade()
        {
            _wheelFade.SetActive(true);
            _wheelParticles.SetActive(false);
            _adSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            _crystalsSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            _spinButton.interactable = false;
            _crystalsSpin.interactable = false;
        }

        /// <summary>
        /// At least one kind of spin is available here, so each button is styled and enabled by its
        /// own availability.
        /// </summary>
        void UnFade()
        {
            _wheelFade.SetActive(false);
            _wheelParticles.SetActive(true);
            if (_shop.Lottery.CanRollForAd)
            {
                _adSpinButtonData.ApplyData(_activeBtn, 1);
            }
            else
            {
                _adSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            }

            if (_shop.Lottery.CanRollForDiamonds)
            {
                _crystalsSpinButtonData.ApplyData(_activeBtn, 1);
            }
            else
            {
                _crystalsSpinButtonData.ApplyData(_inactiveBtn, _buttonsFade);
            }

            _spinButton.interactable = _shop.Lottery.CanRollForAd;
            _crystalsSpin.interactable = _shop.Lottery.CanRollForDiamonds;
        }

        [System.Serializable]
        private struct LotteryButtonFadeoutData
        {
            public Image BackgroundImage;
            public CanvasGroup Group;

            public void ApplyData(Sprite sprite, float fadeFactor)
            {
                BackgroundImage.sprite = sprite;
                Group.alpha = fadeFactor;
            }
        }
    }
}
