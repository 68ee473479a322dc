/*
 * Applies aspect-ratio-specific layout overrides to the object that carries this extension. When
 * the owning screen initializes extensions, each configured entry compares the width-to-height
 * ratio of the core's RectTransform with its own target ratio. If the ratio is within tolerance,
 * the entry scales this object, can reposition and resize its RectTransform, and can rewrite a
 * layout group's padding. The check runs only at Init. Each entry catches and logs its own
 * exceptions, so a failing entry does not stop the later ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIC
{
    public class IpadFitter : ScreenLogicExtension
    {
        /// <summary>
        /// Entries are evaluated in array order and null slots are skipped. Multipliers multiply
        /// the current scale, so two matching entries compound their scaling.
        /// </summary>
        [SerializeField] private ContentFitEntry[] _entrys;

        public override void Init(UIScreen screen)
        {
            base.Init(screen);
            // A missing or empty array leaves the object untouched apart from recording the
            // parent.
            if (_entrys == null || _entrys.Length == 0)
                return;

            foreach (var entry in _entrys)
            {
                entry?.Init(this);
            }
        }

        [Serializable]
        private class ContentFitEntry
        {
            /// <summary>
            /// Relative factors, not absolute values: 1 leaves an axis unchanged, and z is never
            /// scaled.
            /// </summary>
            [SerializeField] private float _xMultiplier = 1;
            [SerializeField] private float _yMultiplier = 1;
            /// <summary>
            /// Maximum allowed ratio difference. With the defaults 0.75 and 0.1, a 1536x2048 rect
            /// gives 0.75 and matches. A 1080x1920 rect gives 0.5625, a difference of 0.1875, and
            /// does not match.
            /// </summary>
            [SerializeField] private float _accuracy = 0.1f;
            [SerializeField] private float _ratio = 0.75f;
            /// <summary>
            /// Only when this is set are the anchored position and size delta replaced by the four
            /// values below.
            /// </summary>
            [Header("Rect"), SerializeField] private bool _customRect;
            [SerializeField] private float _rectX;
            [SerializeField] private float _rectY;
            [SerializeField] private float _rectWidth;
            [SerializeField] private float _rectHeight;
            [Header("Layout group main"), SerializeField] private bool _layoutGroupChanged;
            [SerializeField] private LayoutGroup _layoutGroup;
            [SerializeField] private int _layoutTop;
            [SerializeField] private int _layoutLeft;
            [SerializeField] private int _layoutRight;
            [SerializeField] private int _layoutBottom;

            public void Init(ScreenLogicExtension extension)
            {
                try
                {
                    // A zero rect height makes the division infinite or NaN. The comparison is
                    // then false, so nothing is applied.
                    if(Math.Abs((extension.Core.GetComponent<RectTransform>().rect.width / extension.Core.GetComponent<RectTransform>().rect.height) - _ratio) < _accuracy)
                    {
                        extension.transform.localScale = new Vector3(extension.transform.localScale.x * _xMultiplier, extension.transform.localScale.y * _yMultiplier, extension.transform.localScale.z);
                        if (_customRect)
                        {
                            extension.GetComponent<RectTransform>().anchoredPosition = new Vector2(_rectX, _rectY);
                            extension.GetComponent<RectTransform>().sizeDelta = new Vector2(_rectWidth, _rectHeight);
                        }
                        if (_layoutGroupChanged && _layoutGroup != null)
                        {
                            _layoutGroup.padding.bottom = _layoutBottom;
                            _layoutGroup.padding.top = _layoutTop;
                            _layoutGroup.padding.left = _layoutLeft;
                            _layoutGroup.padding.right = _layoutRight;
                        }
                    }
                }
                catch(Exception e)
                {
                    // Only the stack trace is logged, tinted red, with this extension's GameObject
                    // as context.
                    extension.DebugMsg($"<color=red>{e.StackTrace}</color>", extension.gameObject);
                }
            }
        }
    }
}
