// Stands in for TextMesh Pro: TMPro.TMP_Text and TextMeshProUGUI; keep their text, lay out and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public void SetText(string text)
        {
            this.text = text;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
