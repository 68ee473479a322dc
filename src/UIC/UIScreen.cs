/*
 * One navigable screen owned by a UICore, which assigns its id and drives Show and Hide. The
 * screen forwards Init, Show, Hide and UpdateUI to its ScreenLogicExtension components, logging
 * and skipping null slots. Visibility is toggled either on the whole GameObject or, when a canvas
 * is assigned, on that canvas and its raycaster. An optional UIScreenAnimSupport plays the Show
 * and Hide states and may delay the disable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIC
{

    public class UIScreen : MonoBehaviour
    {
        public UICore Core => _core;
        public int Id => _id;
        public bool Active => _active;
        /// <summary>
        /// Zero when the array is null.
        /// </summary>
        public int ExtensionsCount => _extensions?.Length??0;
        public UIScreenAnimSupport AnimSupport { get => _animSupport; set => _animSupport = value; }
        public UnityEvent OnShow { get => _onShow; set => _onShow = value; }
        public UnityEvent OnHide { get => _onHide; set => _onHide = value; }

        [SerializeField] private UIScreenAnimSupport _animSupport;
        [Tooltip("If set, disables canvas instead of whole object"), SerializeField] private Canvas _screenCanvas;
        [SerializeField] private GraphicRaycaster _raycaster;
        [SerializeField] private ScreenLogicExtension[] _extensions;
        [SerializeField] private UnityEvent _onShow = new UnityEvent();
        [SerializeField] private UnityEvent _onHide = new UnityEvent();

        private UICore _core;
        private bool _active;
        private int _id;

        /// <summary>
        /// Sets the core and initializes extensions. The id is left unchanged, which is 0 unless
        /// the two-argument overload set it.
        /// </summary>
        public virtual void Init(UICore core)
        {
            _core = core;
            if (_extensions != null && _extensions.Length != 0)
            {
                foreach (var extension in _extensions)
                {
                    if(extension == null)
                    {
                        NullExtension();
                        continue;
                    }
                    extension.Init(this);
                }
            }
        }

        /// <summary>
        /// The id is assigned before extensions initialize, so their Init can already read
        /// Parent.Id.
        /// </summary>
        public virtual void Init(UICore core, int id)
        {
            _id = id;
            Init(core);
        }

        public virtual void Show()
        {
            // The screen is marked active and made visible before extensions run their Show logic.
            _active = true;
            Enable();
            foreach(var extension in _extensions)
            {
                if (extension == null)
                {
                    NullExtension();
                    continue;
                }
                else
                    extension.Show();
            }
            // Sequence: each extension's Show (which by default refreshes it), then OnShow
            // listeners, then another UpdateUI pass over all extensions, then the Show animation.
            OnShow.Invoke();
            UpdateUI();

            if (_animSupport != null)
                _animSupport.Play("Show");
        }

        public virtual void Hide()
        {
            // OnHide is raised first, before extensions hide and before the screen becomes
            // invisible.
            OnHide.Invoke();
            foreach (var extension in _extensions)
            {
                if (extension == null)
                {
                    NullExtension();
                    continue;
                }
                else
                    extension.Hide();
            }

            // An animation plays only if the screen was active. Hiding an already hidden screen
            // disables it immediately, while the anim support decides whether disabling waits for
            // the animation.
            if (_animSupport != null && _active)
            {
                _animSupport.Play("Hide");
                _animSupport.Disable();
            }
            else
                Disable();
            // Cleared last, so the check above sees the state from before this call.
            _active = false;
        }

        public virtual void UpdateUI()
        {
            foreach (var extension in _extensions)
            {
                if (extension == null)
                {
                    NullExtension();
                    continue;
                }
                else
                    extension.UpdateUI();
            }
        }

        public void ShowSelf()
        {
            if(Core != null)
                Core.ShowScreen(Id);
            else
                UICore.UICWarinigMessage("<color=red> Attempt to show non initialized screen</color>", this);
        }

        /// <summary>
        /// With a canvas assigned, the GameObject stays active and its scripts keep running; only
        /// rendering and raycasting stop.
        /// </summary>
        public void Disable()
        {
            if(_screenCanvas == null) {
                gameObject.SetActive(false);
                return;
            }
            _screenCanvas.enabled = false;
            if(_raycaster != null) { 
            _raycaster.enabled = false;
            }
        }

        public void Enable()
        {
            if (_screenCanvas == null)
            {
                gameObject.SetActive(true);
                return;
            }
            _screenCanvas.enabled = true;
            if(_raycaster != null)
            {
                _raycaster.enabled = true;
            }
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses of TScreenExtension are not returned. The
        /// first match wins, and the result is null when there is none.
        /// </summary>
        public TScreenExtension GetExtension<TScreenExtension>() where TScreenExtension : ScreenLogicExtension
        {
            for (int i = 0; i < _extensions.Length; i++)
                if (_extensions[i].GetType() == typeof(TScreenExtension))
                    return (TScreenExtension)_extensions[i];
            return null;
        }

        /// <summary>
        /// Direct index into the serialized array, so an out-of-range id throws.
        /// </summary>
        public ScreenLogicExtension GetExtension(int id)
        {
            return _extensions[id];
        }

        private void NullExtension()
        {
            Debug.Log($"<color=red>NULL extension</color> , check extensions at <color=darkblue>{gameObject.name}</color>", gameObject);
        }
    }
}
