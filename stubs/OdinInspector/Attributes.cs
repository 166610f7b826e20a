// Stand-in for Odin Inspector's attributes: they only shape the Unity editor's inspector, so they carry nothing here.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Only Left here; Odin's enum also has centred, right and split alignments.
    /// </summary>
    public enum TitleAlignments
    {
        Left
    }

    /// <summary>
    /// Only Small here; Odin's enum also has larger sizes.
    /// </summary>
    public enum ButtonSizes
    {
        Small
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class TitleGroupAttribute : Attribute
    {
        public TitleGroupAttribute(string title, string subtitle = null, TitleAlignments alignment = TitleAlignments.Left,
            bool horizontalLine = true, bool boldTitle = true, bool indent = false, float order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string name, ButtonSizes buttonSize = ButtonSizes.Small)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisableInPlayModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DisableInEditorModeAttribute : Attribute
    {
    }
}
