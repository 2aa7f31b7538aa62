// Stand-in for TextMeshPro (TMPro): TMP_Text and TextMeshProUGUI as text graphics holding their text.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        /// <summary>
        /// This stub only stores the string, whereas TextMeshPro itself also marks the text for a
        /// mesh rebuild.
        /// </summary>
        public virtual string text { get; set; } = "";
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
