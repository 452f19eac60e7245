namespace Math.Shared.Model
{
    /// <summary>
    /// One answer of a worksheet, as a scanned answer code lists them.
    /// </summary>
    public class AnswerItem
    {
        /// <summary>
        /// The question's number, as "1.".
        /// </summary>
        public string Id { get; set; } = string.Empty;

        public RightAnswer RightAnswer { get; set; } = new RightAnswer();
    }

    /// <summary>
    /// The right answer: plain text, or a formula (Content, written as text) between a prefix and
    /// a suffix.
    /// </summary>
    public class RightAnswer
    {
        public ContentType Type { get; set; }

        public string FullAnswerText { get; set; } = string.Empty;

        public string Prefix { get; set; } = string.Empty;

        public string Content { get; set; } = string.Empty;

        public string Suffix { get; set; } = string.Empty;
    }
}
