/*
 * Empty PropertyAttribute subclass that only tags fields for a property drawer.
 */
using UnityEngine;

namespace GALMEZA.EditorExtensions
{ 
    public class ReadOnlyAttribute : PropertyAttribute {}
}
