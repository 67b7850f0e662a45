/*
 * Lists the four phases a camera shake can be in.
 */
namespace EZCameraShake
{
    #region Enums
    public enum CameraShakeState { FadingIn, FadingOut, Sustained, Inactive }
    #endregion
}
