using PropertyChanged;

namespace Math.Shared.Model
{
    /// <summary>
    /// A teacher of the school, and the signed-in user. Username is the phone number that signs in.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class TeacherInfo : SelectableObject
    {
        public string Id { get; set; } = string.Empty;

        public string Username { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string HeadImage { get; set; } = "default_avatar.png";

        public RoleType Role { get; set; } = RoleType.Teacher;

        public string SchoolName { get; set; } = string.Empty;
    }
}
