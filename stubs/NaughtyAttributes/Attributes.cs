// Stands in for NaughtyAttributes: the inspector attributes the game declares (declarations only; no inspector runs).
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        /// <summary>
        /// Arguments are dropped here; NaughtyAttributes keeps them for its inspector.
        /// </summary>
        public ButtonAttribute(string text = null)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string name = "")
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(float minValue)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ShowAssetPreviewAttribute : Attribute
    {
        public ShowAssetPreviewAttribute(int width = 64, int height = 64)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
