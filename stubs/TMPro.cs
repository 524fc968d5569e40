// Stand-in for TextMesh Pro (TMPro): only the members that the scripts and the start use.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text;
    }

    public class TMP_InputField : Selectable
    {
        public string text;
        public UnityEvent<string> onSubmit = new UnityEvent<string>();
    }
}
