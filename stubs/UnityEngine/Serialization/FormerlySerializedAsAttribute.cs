// Stands in for Unity's engine: UnityEngine.Serialization.FormerlySerializedAsAttribute (renames serialized data; a marker only).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
