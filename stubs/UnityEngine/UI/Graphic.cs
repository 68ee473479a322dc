// Stands in for Unity's engine: UnityEngine.UI.Graphic and MaskableGraphic, UI elements with a colour (drawn by nothing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
