using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Math.Shared
{
    public static class CommonConstant
    {
        /// <summary>
        /// The server's address, from the MATH_SERVER_URL setting; it ends with a slash.
        /// </summary>
        public static readonly string URL_SERVER_DOMAIN =
            (Environment.GetEnvironmentVariable("MATH_SERVER_URL") ?? "http://localhost:5080/").TrimEnd('/') + "/";

        /// <summary>
        /// An answer written as text, as 3/4×√2, in LaTeX, as \frac{3}{4}\times \sqrt{2}.
        /// </summary>
        public static string TextToLaTex(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            var latex = Regex.Replace(text, @"(\d+)/(\d+)", @"\frac{$1}{$2}");
            latex = Regex.Replace(latex, @"√(\d+|\(([^)]*)\))", m => @"\sqrt{" + (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[1].Value) + "}");
            latex = Regex.Replace(latex, @"\^(\d+)", "^{$1}");
            return latex.Replace("×", @"\times ").Replace("÷", @"\div ").Replace("≠", @"\neq ").Replace("≤", @"\leq ")
                .Replace("≥", @"\geq ").Replace("π", @"\pi ").Replace("°", @"^{\circ}");
        }

        public static string DecodeBase64(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
