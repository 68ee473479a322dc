/*
 * Tab navigation for shop sub-screens. Each NavEntry pairs a button with a screen object, and Init
 * wires every button to select its own entry. Selecting an entry hides the previous screen and
 * re-enables its button, then shows the new screen and disables its button so the open tab cannot
 * be clicked again. Show resets to _defaultScreen, and Hide closes the open tab without opening
 * another.
 */
using UIC;

using UnityEngine;
using UnityEngine.UI;

namespace UILogic {
    public class UIShopNavPanel : ScreenLogicExtension {

        [SerializeField]
        private int _defaultScreen;
        [SerializeField]
        private NavEntry[] _shopScreens;

        /// <summary>
        /// This is the one entry whose screen is active. It is null before the first Show and after
        /// Hide.
        /// </summary>
        private NavEntry _current;

        public override void Init(UIScreen screen) {
            base.Init(screen);

            foreach (var screenEntry in _shopScreens) {
                screenEntry.Setup(this);
            }
        }


        private void SetScreen(NavEntry entry) {
            if (_current != null) {
                _current.Screen.SetActive(false);
                _current.Button.interactable = true;
            }

            _current = entry;

            _current.Screen.SetActive(true);
            _current.Button.interactable = false;
        }

        public void SetScreen(int id) {
            // Ids at or beyond the array length are ignored; the id must also be non-negative.
            if (_shopScreens.Length > id) {
                SetScreen(_shopScreens[id]);
            }
        }

        public override void Show() {
            base.Show();

            // Clearing _current first lets SetScreen open the default tab cleanly even when it was
            // already open.
            if (_current != null) {
                _current.Screen.SetActive(false);
                _current.Button.interactable = true;
                _current = null;
            }
            // _defaultScreen must be a valid index into _shopScreens.
            SetScreen(_shopScreens[_defaultScreen]);
        }

        public override void Hide() {
            if (_current != null) {
                _current.Screen.SetActive(false);
                _current.Button.interactable = true;
                _current = null;
            }
        }

        [System.Serializable]
        private class NavEntry {
            [SerializeField]
            private Button _btn;
            [SerializeField]
            private GameObject _screen;

            public Button Button => _btn;
            public GameObject Screen => _screen;

            public void Setup(UIShopNavPanel panel) {
                // The lambda captures both this entry and the panel, so a click selects exactly
                // this entry.
                _btn.onClick.AddListener(() => {
                    panel.SetScreen(this);
                });
            }
        }
    }
}
