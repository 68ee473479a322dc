/*
 * Asset that holds camera transitions. GetTransition returns the first entry whose name exactly
 * matches the id, or null when none matches. Later entries with the same name are never returned.
 */
using System.Linq;
using UnityEngine;

namespace GALMEZA.CameraCast
{
	[CreateAssetMenu(fileName = "TransitionGroup", menuName = "GALMEZA/Camera cast/Transition group")]
    public class TransitionGroup : ScriptableObject
    {
        [SerializeField] private CameraTransition[] cameraTransitions;

        public CameraTransition GetTransition(string id)
        {
            return cameraTransitions.FirstOrDefault(transition => transition.TransitionName == id);
        }
    }
}
