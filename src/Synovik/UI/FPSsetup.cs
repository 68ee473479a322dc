/*
 * Sets the application's target frame rate on Awake from an inspector value that defaults to 60.
 */
using UnityEngine;

namespace Synovik.UI
{
    public class FPSsetup : MonoBehaviour
    {

        [SerializeField]
        private int DefaultFrameRate = 60;
        public void Awake()
        {
            Application.targetFrameRate = DefaultFrameRate;
        }
    }
}
