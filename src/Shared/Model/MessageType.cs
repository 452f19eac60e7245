namespace Math.Shared.Model
{
	/// <summary>
	/// IM消息类型
	/// 参考微信里消息类型的分类，内容区分类型以及自定义消息区分类型
	/// </summary>
 public enum MessageType
    {
        /// <summary>
        /// Unknown is -1, so a default value of 0 is Text, not Unknown.
        /// </summary>
        Unknown=-1,
        /// <summary>
        /// 文本
        /// </summary>
        Text=0,

        /// <summary>
        /// 图片
        /// </summary>
        Image=1,

        /// <summary>
        /// 音频
        /// </summary>
        Audio=2,

        /// <summary>
        /// 视频
        /// </summary>
        Video=3,

        /// <summary>
        /// 当地位置
        /// </summary>
        Location=4,

        /// <summary>
        /// 推送通知
        /// </summary>
        Notification=5,

        /// <summary>
        /// 其他文件
        /// </summary>
        File=6,

        /// <summary>
        /// 实时音视频
        /// </summary>
        AvChat=7,

        /// <summary>
        /// 提醒
        /// </summary>
        Tip=10,

        /// <summary>
        /// 系统通知
        /// </summary>
        System=99,

        /// <summary>
        /// 自定义
        /// </summary>
        Custom=100,

        /// <summary>
        /// All is 101, above Custom. It is not one kind among the others, and values 8 and 9 are
        /// unused.
        /// </summary>
        All=101
    }
}
