/*
 * On start, sets the animator's "frame" float to a random value from 0 to 1, separately for each
 * instance.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class FirtreeAnim : MonoBehaviour
    {
        [SerializeField] private Animator anim;
        private void Start()
        {
            anim.SetFloat("frame",Random.Range(0f, 1f));
        }

        private void Update()
        {
        
        }
    }
}
