/*
 * Component with no members; attaching it adds no behavior.
 */
using UnityEngine;

namespace UILogic
{
	public class DebugCurrency : MonoBehaviour
	{
	}
}
