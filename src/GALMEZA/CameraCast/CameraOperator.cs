/*
 * Stores a named local pose for the camera rig. One inspector button copies the object's current
 * local position and rotation into the fields. The other writes the stored values back to the
 * transform.
 */
using UnityEngine;
using NaughtyAttributes;

namespace GALMEZA.CameraCast
{
    [AddComponentMenu("GALMEZA/Camera cast/Camera position")]
    public class CameraOperator : MonoBehaviour
    {
        [SerializeField] private string cameraName;
        [SerializeField] private Vector3 position;
        [SerializeField] private Vector3 rotation;

        public string CameraName => cameraName;
        public Vector3 Position => position;
        public Vector3 Rotation => rotation;

        [Button("Record position and rotation")]
        public void RecordTransform()
        {
            position = transform.localPosition;
            rotation = transform.localRotation.eulerAngles;
            
            // Each Euler angle is wrapped into [-180, 180), so that 350 becomes -10. Linear
            // interpolation from -10 to 10 then crosses 20 degrees instead of sweeping 340.
            rotation = new Vector3(Mathf.Repeat(rotation.x + 180, 360) - 180,
                Mathf.Repeat(rotation.y + 180, 360) - 180,
                Mathf.Repeat(rotation.z + 180, 360) - 180);
        }

        [Button("Set transform as attributes")]
        public void SetTransform()
        {
            transform.localPosition = position;
            transform.localRotation = Quaternion.Euler(rotation);
        }
    }
}
