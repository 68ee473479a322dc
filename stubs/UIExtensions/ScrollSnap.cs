// Stands in for Unity UI Extensions: UnityEngine.UI.Extensions.ScrollSnapBase and HorizontalScrollSnap; keep the current page and report page changes, scroll nothing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int>
        {
        }

        [SerializeField] private SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public int CurrentPage { get; private set; }

        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get => m_OnSelectionPageChangedEvent;
        }

        public void ChangePage(int page)
        {
            if (page == CurrentPage) return;
            CurrentPage = page;
            m_OnSelectionPageChangedEvent.Invoke(page);
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
    }
}
