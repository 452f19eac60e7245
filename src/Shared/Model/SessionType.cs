/*
 * Session kinds: P2P and Team take 0 and 1, while System and ClassAdmin take values above 10000.
 */
namespace Math.Shared.Model
{
	/// <summary>
	/// 与IMSDK对应会话类型
	/// </summary>
    public enum SessionType
    {
        P2P = 0,
        Team = 1,
        System = 10001,
        ClassAdmin = 10002
    }
}
