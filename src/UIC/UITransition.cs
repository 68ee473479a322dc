/*
 * Links a button to a screen. UITransition wires its entry's button click to GO on Init.
 * UITransitionEntry holds the button and destination screen, and GO shows that screen or logs an
 * error when none is set.
 */
using UIC;
using UnityEngine;
using UnityEngine.UI;

namespace UIC
{
    [RequireComponent(typeof(Button))]
    public class UITransition : ScreenLogicExtension
    {
        [SerializeField] private UITransitionEntry _transition;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);

            _transition.Button.onClick.AddListener(_transition.GO);
        }
    }

    [System.Serializable]
    public class UITransitionEntry
    {
        [SerializeField] private Button _button;
        [SerializeField] private UIScreen _destination;

        public Button Button => _button;
        public int Destination => _destination.Id;
        public UIScreen DestinationScreen => _destination;

        /// <summary>
        /// Sets only the button; GO logs and returns until a destination is assigned.
        /// </summary>
        public UITransitionEntry(Button button)
        {
            _button = button;
        }

        public void GO()
        {
            if(_destination == null)
            {
                Debug.LogError("Null destination");
                return;
            }

            _destination.ShowSelf();
        }
    }
}
