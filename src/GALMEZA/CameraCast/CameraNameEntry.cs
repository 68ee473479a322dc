/*
 * Serializable pair of a camera name and its operator. CastCameraController lists found operators
 * with it and builds its name lookup from it.
 */
using System;

namespace GALMEZA.CameraCast
{
    [Serializable]
    public class CameraNameEntry
    {
        public string CameraName;
        public CameraOperator CameraOperator;

        public CameraNameEntry(string cameraName, CameraOperator cameraOperator)
        {
            CameraName = cameraName;
            CameraOperator = cameraOperator;
        }
    }
}
