/*
 * A pooled showcase model that supplies its own camera offset, resets its spin and plays an
 * optional sound each time it is enabled, and can be turned about the vertical axis.
 */
using Synovik.Audio;
using GALMEZA.ObjectPooling;
using GALMEZA.StandardExtensions;
using UnityEngine;
using UnityEngine.Events;

namespace Synovik.Meta.Equipment
{
    public class EquipmentPreview : PoolableObject
    {
        [SerializeField] private float cameraDistance;
        [SerializeField] private float cameraHeight;
        [SerializeField] private float cameraSide;
        [SerializeField] private Transform rotationalObject;
        [SerializeField] private UnityEvent onEnablEvent;
        [SerializeField] private AudioClip previewClip;

        private float defaultRotation;

        /// <summary>
        /// Built from the object's own forward, up and right axes, so it turns with the model's
        /// orientation.
        /// </summary>
        public Vector3 Offset
        {
            get
            {
                return transform.forward * cameraDistance + transform.up * cameraHeight +
                       transform.right * cameraSide;
            }
        }

        private void Awake()
        {
            // Caches the starting yaw so OnEnable can restore it when a pooled instance is reused.
            defaultRotation = rotationalObject != null ? rotationalObject.rotation.eulerAngles.y : 0;
        }

        private void OnEnable()
        {
            onEnablEvent.Invoke();
            
            if (rotationalObject != null)
            {
                rotationalObject.rotation = Quaternion.Euler(rotationalObject.rotation.eulerAngles.SetY(defaultRotation));
            }

            if (previewClip != null)
            {
                AudioManager.PlayInBackground(previewClip);
            }
        }
        
        public void Rotate(float angle)
        {
            if (rotationalObject != null)
            {
                // Pivots around its own position, so the model spins in place.
                rotationalObject.RotateAround(rotationalObject.transform.position, Vector3.up, angle);
            }
        }
    }
}
