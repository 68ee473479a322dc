/*
 * A screen that records the ids of the screens depending on it, so UICore can keep it shown while
 * one of those is current.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UIC
{
    public class ScreenGroupElement : UIScreen
    {
        public HashSet<int> DependentElements = new HashSet<int>();

        [SerializeField] private UIScreen[] _dependentElements;

        public override void Init(UICore core)
        {
            base.Init(core);
            // Ids come from the core's numbering pass, which runs before group elements
            // initialize. Null slots are skipped.
            foreach (var element in _dependentElements)
            {
                if (element != null)
                    DependentElements.Add(element.Id);
            }
        }
    }
}
