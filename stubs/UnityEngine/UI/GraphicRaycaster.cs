// Stands in for Unity's engine: UnityEngine.UI.GraphicRaycaster, Mask and LayoutGroup; keep their state, raycast and lay out nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class Mask : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get => m_Padding;
        }
    }
}
