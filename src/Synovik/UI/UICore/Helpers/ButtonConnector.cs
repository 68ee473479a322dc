using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UICore.Helpers
{
    /// <summary>
    /// Forwards clicks from the source button to the target button's onClick listeners.
    /// </summary>
    public class ButtonConnector : MonoBehaviour
    {
        [SerializeField] private Button _source;
        [SerializeField] private Button _target;


        private void Awake()
        {
            if (_source == null || _target == null)
            {
                // The link is skipped, not thrown, so a missing reference only shows in the log.
                Debug.Log($"Null object: source: {_source == null} , target {_target == null}", this);
                return;
            }

            _source.onClick.AddListener(ForwardClick);
        }

        private void ForwardClick()
        {
            _target.onClick.Invoke();
        }

        /// <summary>
        /// Reset runs when the component is added in the editor, so the source defaults to a Button
        /// on the same object.
        /// </summary>
        private void Reset()
        {
            _source = GetComponent<Button>();
        }
    }
}
