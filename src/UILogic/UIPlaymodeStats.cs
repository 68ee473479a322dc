/*
 * Shows live coin, diamond, rating and health figures during play. Show resets the health icons to
 * full and polls for a GameManager in the scene every half second. Once a manager is found, the
 * code subscribes to its coin, diamond, health and rating events, fills every display once and
 * stops polling. After that, the displays change only when those events fire.
 */
using System.Collections.Generic;

using Synovik.Core;

using TMPro;

using UIC;

using UnityEngine;
using UnityEngine.UI;

namespace UILogic {
    public class UIPlaymodeStats : ScreenLogicExtension {
        [SerializeField]
        private Text _coinAmount;
        [SerializeField]
        private Text _diamondsAmount;
        [SerializeField]
        private Text _rating;

        [SerializeField]
        private List<Image> _healthImages;
        [SerializeField]
        private Sprite _fullHP;
        [SerializeField]
        private Sprite _emptyHP;
        [SerializeField]
        private Image _hpContainer;

        [SerializeField]
        private Transform _hpParent;

        [SerializeField]
        private GameManager _gameManager;

        public override void Init(UIScreen screen) {
            base.Init(screen);

            // The list must exist because Show and UpdateHPBoxes iterate it even when no icons
            // were assigned in the inspector.
            if (_healthImages == null) {
                _healthImages = new List<Image>();
            }
        }

        public override void Show() {
            base.Show();
            InvokeRepeating(nameof(FindGameManager), 0, 0.5f);

            // Icons start full on each Show, so empty icons from an earlier run do not appear
            // before the manager is found.
            foreach (var hp in _healthImages) {
                hp.sprite = _fullHP;
            }
        }

        private void UpdateCoins() {
            _coinAmount.text = GameManager.GameStatistics.CoinsPicked.ToString();
        }

        private void UpdateDiamonds() {
            _diamondsAmount.text = GameManager.GameStatistics.DiamondsPicked.ToString();
        }

        private void UpdateRating() {
            _rating.text = GameManager.GameStatistics.Score.ToString();
        }

        private void UpdateHPBoxes() {
            // The loop runs up to the largest of max lives, current lives and icon count. For
            // example, with max 3, lives 2 and 5 icons, indices 0 and 1 show full, index 2 shows
            // empty, and indices 3 and 4 are hidden. With lives 4 and max 3, index 3 still shows a
            // full icon.
            for (int a = 0; a < GameManager.PlayerCharacter.MaxNumberOfLives || a < GameManager.PlayerCharacter.NumberOfLives || a < _healthImages.Count; a++) {
                if (a < GameManager.PlayerCharacter.MaxNumberOfLives || a < GameManager.PlayerCharacter.NumberOfLives) {
                    if (a < _healthImages.Count) {
                        _healthImages[a].gameObject.SetActive(true);

                        _healthImages[a].sprite = a < GameManager.PlayerCharacter.NumberOfLives ? _fullHP : _emptyHP;
                    } else {
                        // Index a always equals Count here, because every earlier index was either
                        // already in the list or added. Add therefore places the new icon at index
                        // a, which the next line reads.
                        _healthImages.Add(Instantiate(_hpContainer, _hpParent));

                        _healthImages[a].sprite = a < GameManager.PlayerCharacter.NumberOfLives ? _fullHP : _emptyHP;
                    }
                } else {
                    _healthImages[a].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Every Show that finds a manager subscribes again, after dropping the earlier handlers.
        /// </summary>
        private void ConnectGameManager() {
            GameManager.GameStatistics.CoinCollectedEvent -= UpdateCoins;
            GameManager.GameStatistics.CoinCollectedEvent += UpdateCoins;
            GameManager.GameStatistics.DiamondCollectedEvent -= UpdateDiamonds;
            GameManager.GameStatistics.DiamondCollectedEvent += UpdateDiamonds;
            GameManager.PlayerCharacter.HealthChanged -= UpdateHPBoxes;
            GameManager.PlayerCharacter.HealthChanged += UpdateHPBoxes;

            // The rating event is hooked only when a label exists, because UpdateRating writes to
            // _rating without a null check.
            if (_rating != null) {
                GameManager.GameRatingChanged -= UpdateRating;
                GameManager.GameRatingChanged += UpdateRating;
            }
        }

        private void FindGameManager() {
            _gameManager = FindObjectOfType<GameManager>();

            if (_gameManager != null) {
                ConnectGameManager();

                UpdateCoins();
                UpdateDiamonds();
                UpdateHPBoxes();
                if (_rating != null) {
                    UpdateRating();
                }

                // Polling stops only after a manager is found. Until then, FindGameManager keeps
                // running every half second.
                CancelInvoke(nameof(FindGameManager));
            }
        }
    }
}
