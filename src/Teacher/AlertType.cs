/*
 * Alert kinds for deleting, upgrading or creating a class and for deleting a student.
 */
namespace Math.Teacher
{
	public enum AlertType
	{
        DeleteClass = 0,
        UpgradeClass = 1,
        DeleteStudent = 2,
        CreateClass = 3
	}
}
