// Stand-in for TextMesh Pro (TMPro): text components and the input field as plain state; setting a
// text to a new value prints what the player sees change. Not Unity's or TextMesh Pro's code.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_Text : MaskableGraphic
    {
        string _text = "";
        public TMP_FontAsset font;
        public string text
        {
            get { return _text; }
            set
            {
                if (value == _text) return;
                _text = value;
                Runtime.Emit("text " + Runtime.PathOf(gameObject) + ": " + value, true);
            }
        }
    }

    /// <summary>Text on a Canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>World-space text.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>An input field: its text, set by code or the host's typing.</summary>
    public class TMP_InputField : Selectable
    {
        string _text = "";
        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (value == _text) return;
                _text = value;
                Runtime.Emit("text " + Runtime.PathOf(gameObject) + ": " + value, true);
            }
        }
    }
}
