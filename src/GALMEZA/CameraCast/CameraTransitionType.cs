/*
 * Lists the two kinds of camera transition a caller can choose.
 */
namespace GALMEZA.CameraCast
{
    public enum CameraTransitionType
    {
        Linear,
        Animation
    }
}
