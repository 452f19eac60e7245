/*
 * QR code kinds: None is zero, followed by UserAccount and Card.
 */
namespace Math.Teacher
{
	public enum QRCodeType
	{
        None = 0,
        UserAccount = 1,
        Card = 2
	}
}
