/*
 * Hides a winter event UI element once UIDataManager reports the event as bought, either right
 * away in Init or later through the WinterEventHasBought event. DisableEvent checks the flag
 * again, then acts on _winterEvent or, if that is unset, on this object. It moves the target last
 * among its siblings, scales it to zero so it is invisible while still active, and reparents it.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using Synovik.Meta.Tasks;

using UIC;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace UILogic {
    public class UIWinterEvent : ScreenLogicExtension {
        [SerializeField]
        private GameObject _winterEvent;
        [SerializeField]
        private Transform _randomParent;

        public override void Init(UIScreen screen) {
            base.Init(screen);
            if (ManagerSingleton<UIDataManager>.Instance.WinterEventBought) {
                DisableEvent();
            } else {
                ManagerSingleton<UIDataManager>.Instance.WinterEventHasBought += DisableEvent;
            }
        }

        private void DisableEvent() {
            if (ManagerSingleton<UIDataManager>.Instance.WinterEventBought) {
                if (_winterEvent != null) {
                    _winterEvent.transform.SetAsLastSibling();
                    // A zero scale hides the element visually without deactivating it.
                    _winterEvent.transform.localScale = new Vector3(0, 0, 0);

                    if (_randomParent != null) {
                        _winterEvent.transform.SetParent(_randomParent);
                    } else {
                        // Without _randomParent, the element is moved three levels up, which
                        // requires at least three ancestors.
                        _winterEvent.transform.SetParent(_winterEvent.transform.parent.parent.parent);
                    }
                } else {
                    transform.SetAsLastSibling();
                    transform.localScale = new Vector3(0, 0, 0);

                    if (_randomParent != null) {
                        transform.SetParent(_randomParent);
                    } else {
                        transform.SetParent(transform.parent.parent.parent);
                    }
                }
            }
        }
    }
}
