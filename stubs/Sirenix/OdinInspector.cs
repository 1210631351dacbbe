// Stand-in for Sirenix Odin Inspector: the inspector attributes the game puts on its fields and methods (inert outside the editor).
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    /// <summary>
    /// Odin numbers these sizes Small = 0, Medium = 22, Large = 31 and Gigantic = 62, and its
    /// Button(ButtonSizes) uses that number as the button height; this stub numbers them 0 to 3, so
    /// any cast of a size to int gives a different value here than in Odin.
    /// </summary>
    public enum ButtonSizes { Small, Medium, Large, Gigantic }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequiredAttribute : Attribute
    {
        public string ErrorMessage;
        public RequiredAttribute(string errorMessage = null) { ErrorMessage = errorMessage; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order;
        public PropertyOrderAttribute(int order = 0) { Order = order; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonSizes Size;
        public ButtonAttribute(string name = null) { Name = name; }
        public ButtonAttribute(ButtonSizes size) { Size = size; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public ShowIfAttribute(string condition, object value = null) { Condition = condition; Value = value; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public HideIfAttribute(string condition, object value = null) { Condition = condition; Value = value; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;
        public string VisibleIf;
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIf = null)
        {
            Message = message;
            InfoMessageType = infoMessageType;
            VisibleIf = visibleIf;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValidateInputAttribute : Attribute
    {
        public string Condition;
        public string DefaultMessage;
        public InfoMessageType InfoMessageType;
        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error)
        {
            Condition = condition;
            DefaultMessage = defaultMessage;
            InfoMessageType = messageType;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VerticalGroupAttribute : Attribute
    {
        public string GroupId;
        public float PaddingTop, PaddingBottom;
        public VerticalGroupAttribute(string groupId = "_DefaultVerticalGroup") { GroupId = groupId; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InlineButtonAttribute : Attribute
    {
        public string MemberMethod;
        public string Label;
        public InlineButtonAttribute(string memberMethod, string label = null) { MemberMethod = memberMethod; Label = label; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string MethodName;
        public bool IncludeChildren;
        public OnValueChangedAttribute(string methodName, bool includeChildren = false) { MethodName = methodName; IncludeChildren = includeChildren; }
    }
}
