/*
 * Zero-based indexes for UserInformation, ChangeName, Medal and ChangePassword.
 */
namespace Math.Teacher
{
    public enum FramePageIndex
    {
        UserInformation = 0,
        ChangeName = 1,
        Medal = 2,
        ChangePassword = 3
    }
}
