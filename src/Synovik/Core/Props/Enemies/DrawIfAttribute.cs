using UnityEngine;

namespace Synovik.Core.Props.Enemies
{
    /// <summary>
    /// Inspector hint: the field is drawn normally only while the named field holds the given
    /// value. No effect at run time.
    /// </summary>
    public class DrawIfAttribute : PropertyAttribute
    {
        public DrawIfAttribute(string comparedPropertyName, object comparedValue, DisablingType disablingType = DisablingType.ReadOnly)
            : this(true, comparedPropertyName, comparedValue, disablingType)
        {
        }

        /// <summary>
        /// With isConditionUsed false the field is always drawn.
        /// </summary>
        public DrawIfAttribute(bool isConditionUsed, string comparedPropertyName, object comparedValue, DisablingType disablingType = DisablingType.ReadOnly)
        {
        }
    }
}
