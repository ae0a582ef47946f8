// Stand-in for TextMesh Pro (TMPro): the text components, holding their text. Nothing is drawn. Not the real library.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
