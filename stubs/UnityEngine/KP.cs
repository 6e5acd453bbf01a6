// Stand-in for the few UnityEngine types the KP quiz scripts name beyond the others: Color32 (a
// byte colour that converts to Color) and UnityEngine.Networking.IMultipartFormSection (named only
// as a list type). Not Unity's code.
namespace UnityEngine
{
    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }
}

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection { }
}
