using System;
using Math.Shared.Model.DB;

namespace Math.Shared.Model
{
    /// <summary>
    /// IM消息内容类型
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// 文本
        /// </summary>
        Text = 0,
        /// <summary>
        /// Latex
        /// </summary>
        Latex = 1,
        /// <summary>
        /// 图片
        /// </summary>
        Image = 2,
    }
}
