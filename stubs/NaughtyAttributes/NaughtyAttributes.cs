// Stand-in for NaughtyAttributes: the inspector attributes the scripts carry (no effect outside the
// editor)
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; }
        /// <summary>
        /// Takes only the label; the library's constructor also takes a button enable mode.
        /// </summary>
        public ButtonAttribute(string text = null) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class ReorderableListAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RequiredAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class ShowNonSerializedFieldAttribute : Attribute { }
}
