// Stand-in for TextMesh Pro's GUI text (the Unity package TMPro): it keeps its text and sizes,
// which the screen stand-in reads.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;
        public float fontSizeMin { get; set; } = 18f;
        public bool enableAutoSizing { get; set; }

        public void SetText(string value)
        {
            text = value;
        }
    }
}
