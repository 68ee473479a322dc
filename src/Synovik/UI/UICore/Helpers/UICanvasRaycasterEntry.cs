using System;
using UnityEngine;
using UnityEngine.UI;

namespace Synovik.UI.UICore.Helpers
{
    /// <summary>
    /// Toggles a canvas and its raycaster together so that a hidden canvas also stops taking input.
    /// </summary>
    [Serializable]
    public class UICanvasRaycasterEntry
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private GraphicRaycaster _raycaster;

        public void Show()
        {
            _canvas.enabled = true;
            _raycaster.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;
            _raycaster.enabled = false;
        }
    }
}
