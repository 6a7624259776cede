// Stand-in for TextMesh Pro (TMPro): text components holding their text and font asset.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public class TMP_Text : Graphic
    {
        public string text;
        public TMP_FontAsset font;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
