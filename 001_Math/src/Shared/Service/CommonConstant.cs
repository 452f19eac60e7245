using System;
using System.Text;

namespace Math.Shared.Service
{
    public static class CommonConstant
    {
        /// <summary>
        /// The server's address, from the MATH_SERVER_URL setting; it ends with a slash.
        /// </summary>
        public static readonly string URL_SERVER_DOMAIN =
            (Environment.GetEnvironmentVariable("MATH_SERVER_URL") ?? "http://localhost:5080/").TrimEnd('/') + "/";

        public static string DecodeBase64(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
