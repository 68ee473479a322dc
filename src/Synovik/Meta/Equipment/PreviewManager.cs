/*
 * Shows equipment previews in front of a dedicated camera and lets the player spin them with touch
 * drags. A single scene instance registers itself in Awake. The static Preview and HideAll calls
 * use that instance to spawn pooled previews into activePreviews and destroy them again. Update
 * keeps each preview attached to the camera and turns all of them by horizontal finger movement.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace Synovik.Meta.Equipment
{
    public class PreviewManager : MonoBehaviour
    {
        private static PreviewManager instance;
        
        [SerializeField] private Camera previewCamera;
        [SerializeField] private float distanceToCamera;
        [SerializeField] private float heightDif;
        [SerializeField] private float rotateSensitivity;
        [SerializeField, Range(0f, 0.1f)] private float touchSensitivity;

        [SerializeField] private bool hasIntertia;
        [SerializeField, ShowIf(nameof(hasIntertia))] private float acceleration;
        [SerializeField, ShowIf(nameof(hasIntertia))] private float _touchTrashhold;

        private List<EquipmentPreview> activePreviews;
        private float currentVelocity;

        private int currentTouchID;
        private float lastTouchPosition;
        private static bool canDrag;

        private static Vector3 PreviewPosition
        {
            get
            {
                // Without a registered instance, the previews fall back to the world origin.
                if (instance == null) return Vector3.zero;

                return instance.previewCamera.transform.position + instance.previewCamera.transform.forward * instance.distanceToCamera + instance.previewCamera.transform.up * instance.heightDif;
            }
        }

        private void Awake()
        {
            instance = this;
            activePreviews = new List<EquipmentPreview>();
        }

        private void Start()
        {
        }

        private void Update()
        {
            // Positions are refreshed every frame, so the previews follow the camera if it moves.
            foreach (var preview in activePreviews)
            {
                preview.transform.position = PreviewPosition + preview.Offset;
            }

            if (activePreviews.Count <= 0) return;
            float input = 0;

            canDrag = Input.GetMouseButton(0) || Input.touchCount > 0;

            if (Input.touchCount > 0)
            {
                var touch = Input.touches.FirstOrDefault(touch => touch.fingerId == currentTouchID);

                if (touch.fingerId > -1)
                {
                    if (touch.phase == TouchPhase.Moved)
                    {
                        // Rotation is the horizontal delta times touchSensitivity times
                        // rotateSensitivity, negated: a 50 pixel move with 0.02 and 90 gives -90
                        // degrees.
                        input = touch.deltaPosition.x * touchSensitivity;

                        foreach (var preview in activePreviews)
                        {
                            preview.Rotate(-input * rotateSensitivity);
                        }
                        
                        Debug.Log($"<color=red>Current: {touch.position.x}</color> <color=green>Prev: {lastTouchPosition}</color> Input: {input}");
                        
                        return;
                    }
                }

                // Until the tracked finger reports movement, tracking switches to the first
                // current touch.
                currentTouchID = Input.touches[0].fingerId;
            }
        }
        
        

        public static void Preview(EquipmentPreview objectToView)
        {
            if (objectToView == null) return;
            // Spawned under the manager's transform at the camera point plus the preview's own
            // offset.
            var viewerObject = objectToView.Spawn(PreviewPosition + objectToView.Offset, Quaternion.identity, instance.transform) as EquipmentPreview;
            instance.activePreviews.Add(viewerObject);
            
            canDrag = true;
        }

        public static void HideAll()
        {
            // Requires the instance registered by Awake; every preview is destroyed and the list
            // is emptied.
            foreach (var preview in instance.activePreviews)
            {
                preview.Destroy();
            }

            instance.currentVelocity = 0;
            canDrag = false;
            instance.activePreviews.Clear();
        }

        /// <summary>
        /// Turns every preview by velocity times frame time. When dragging stops or input is zero,
        /// velocity either drops by acceleration per second with inertia (100 with acceleration 200
        /// becomes 96 after a 0.02 s frame) or is reset to zero.
        /// </summary>
        private void RotateObjects(bool hasNonZeroInput)
        {
            foreach (var preview in activePreviews)
            {
                preview.Rotate(-currentVelocity* Time.deltaTime);
            }

            if (!canDrag || !hasNonZeroInput)
            {
                if (hasIntertia)
                {
                    currentVelocity -= Mathf.Sign(currentVelocity) * acceleration * Time.deltaTime;
                }
                else
                {
                    currentVelocity = 0;
                }
            }
        }
    }
}
