/*
 * One booster slot in the play-mode booster panel. Its button spends one of the player's boosters
 * of this type, at most once each time the slot is shown.
 */
using Synovik.Core.Character.Boosters;
using static Synovik.Core.GameManager;
using Synovik.Meta.Data;
using UnityEngine;
using UIC;
using UnityEngine.UI;

namespace Synovik.UI.UILogic
{
    public class UIBoosterCotainer : UIContainer
    {
        [SerializeField] private Image _avatar;
        [SerializeField] private UICButton _use;

        private Booster _data;
        private bool _used;

        public void Init(Booster data)
        {
            _data = data;
            // A booster without an avatar keeps whatever sprite the image already has.
            if (_data.Avatar != null)
            {
                _avatar.sprite = data.Avatar;
            }
            _use.onClick.AddListener(Use);
            Init();
        }

        public void SetData(Booster data)
        {
            _data = data;
            UpdateUI();
        }

        public override void Show()
        {
            base.Show();
            SetUsable();
        }

        public void Use()
        {
            // _used blocks a second spend until Show resets it, even if more boosters remain.
            if (_used) return;

            PlayerDataManager.Instance.BoosterData.UseBooster(_data);

            GameStatistics.BoosterActivated();

            SetUsed();
            UpdateUI();
        }

        private void SetUsable()
        {
            _used = false;
            // The button is enabled only when the player owns at least one booster with this
            // InfoID.
            _use.interactable = PlayerDataManager.Instance.BoosterData.BoosterCount(_data.InfoID) > 0;
        }

        private void SetUsed()
        {
            _used = true;
            _use.interactable = false;
        }
    }
}
