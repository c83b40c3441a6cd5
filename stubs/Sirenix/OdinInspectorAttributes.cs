// Stand-in for Sirenix.OdinInspector (inspector attributes, plain): the attributes and enums the game's
// scripts put on fields and methods. They only keep their arguments; nothing reads them at run time.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>Button sizes an inspector button can take.</summary>
    public enum ButtonSizes
    {
        Small = 0,
        Medium = 22,
        Large = 31,
        Gigantic = 62
    }

    /// <summary>Where a title's text sits.</summary>
    public enum TitleAlignments
    {
        Left,
        Centered,
        Right,
        Split
    }

    /// <summary>Kinds of info box.</summary>
    public enum InfoMessageType
    {
        None,
        Info,
        Warning,
        Error
    }

    /// <summary>Base of the group attributes: the group's name and order.</summary>
    public abstract class PropertyGroupAttribute : Attribute
    {
        public string GroupID;
        public float Order;

        protected PropertyGroupAttribute(string groupId, float order)
        {
            GroupID = groupId;
            Order = order;
        }
    }

    /// <summary>Puts the member in a foldout group.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : PropertyGroupAttribute
    {
        public FoldoutGroupAttribute(string groupName, float order = 0) : base(groupName, order)
        {
        }
    }

    /// <summary>Puts the member in a horizontal group.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : PropertyGroupAttribute
    {
        public float Width;

        public HorizontalGroupAttribute(string group, float width = 0) : base(group, 0)
        {
            Width = width;
        }
    }

    /// <summary>Puts the member in a tab of a tab group.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : PropertyGroupAttribute
    {
        public string TabName;

        public TabGroupAttribute(string tab) : base("_DefaultTabGroup", 0)
        {
            TabName = tab;
        }
    }

    /// <summary>Puts the member in a boxed group.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : PropertyGroupAttribute
    {
        public BoxGroupAttribute(string group) : base(group, 0)
        {
        }
    }

    /// <summary>Shows a method as an inspector button.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonSizes Size;

        public ButtonAttribute(string name, ButtonSizes size = ButtonSizes.Small)
        {
            Name = name;
            Size = size;
        }
    }

    /// <summary>Shows the member only when the named condition holds.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string MemberName;
        public object Value;
        public bool Animate;

        public ShowIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }

        public ShowIfAttribute(string memberName, object optionalValue, bool animate = true)
        {
            MemberName = memberName;
            Value = optionalValue;
            Animate = animate;
        }
    }

    /// <summary>Hides the member when the named condition holds.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string MemberName;
        public object Value;
        public bool Animate;

        public HideIfAttribute(string memberName, bool animate = true)
        {
            MemberName = memberName;
            Animate = animate;
        }

        public HideIfAttribute(string memberName, object optionalValue, bool animate = true)
        {
            MemberName = memberName;
            Value = optionalValue;
            Animate = animate;
        }
    }

    /// <summary>A title above the member.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleAttribute : Attribute
    {
        public string Title;
        public string Subtitle;
        public TitleAlignments TitleAlignment;
        public bool HorizontalLine;
        public bool Bold;

        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left,
            bool horizontalLine = true, bool bold = true)
        {
            Title = title;
            Subtitle = subtitle;
            TitleAlignment = titleAlignment;
            HorizontalLine = horizontalLine;
            Bold = bold;
        }
    }

    /// <summary>A message box above the member.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info)
        {
            Message = message;
            InfoMessageType = infoMessageType;
        }
    }

    /// <summary>How a list is drawn.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool Expanded;
        public int NumberOfItemsPerPage;
        public bool ShowPaging;
    }

    /// <summary>Draws the value as a bar between two bounds.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ProgressBarAttribute : Attribute
    {
        public double Min;
        public double Max;
        public float R;
        public float G;
        public float B;
        public int Height;

        public ProgressBarAttribute(double min, double max, float r = 0.15f, float g = 0.47f, float b = 0.74f)
        {
            Min = min;
            Max = max;
            R = r;
            G = g;
            B = b;
        }
    }

    /// <summary>Draws an object field as a preview picture.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class PreviewFieldAttribute : Attribute
    {
        public float Height;

        public PreviewFieldAttribute()
        {
        }

        public PreviewFieldAttribute(float height)
        {
            Height = height;
        }
    }

    /// <summary>Marks a member that must be set.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class RequiredAttribute : Attribute
    {
    }

    /// <summary>Shows the member greyed out.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    /// <summary>Hides the member's label.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute
    {
    }

    /// <summary>Shows the value as plain text.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DisplayAsStringAttribute : Attribute
    {
    }

    /// <summary>Shows a non-serialised member in the inspector.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    /// <summary>Draws an enum as a row of buttons.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class EnumToggleButtonsAttribute : Attribute
    {
    }

    /// <summary>Draws a string as a file picker.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class FilePathAttribute : Attribute
    {
    }
}
