// Unity 引擎的替身（stand-in）：界面组件，只有脚本调用到的成员。
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
    }

    /// <summary>
    /// No onClick event here, unlike Unity's Button.
    /// </summary>
    public class Button : Component
    {
    }
}
