/*
 * Role codes: Dean 3, Teacher 4, Student 5. A default value of zero matches no member.
 */
namespace Math.Shared.Model
{
    public enum RoleType
    {
        Dean = 3,
        Teacher = 4,
        Student = 5
    }
}
