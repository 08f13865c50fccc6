// Stand-in for TextMesh Pro (TMPro): text graphic and input field as plain UI components.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public TMP_Text textComponent;
        public string text;
    }
}
