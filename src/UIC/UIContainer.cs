/*
 * Base class for reusable UI pieces. Show activates the object and refreshes it, and Hide
 * deactivates it. Init and UpdateUI do nothing until overridden.
 */
using UnityEngine;

namespace UIC
{
    public class UIContainer : MonoBehaviour
    {
        public virtual void Init()
        {
        }

        public virtual void UpdateUI()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            UpdateUI();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
