// Stand-in for the Unity engine's UI packages (UnityEngine.UI and TMPro): only the members that src/
// calls, written for this project; not the packages' code. Each holds its value; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }

    public class TMP_InputField : Component
    {
        public string text = "";
    }
}
