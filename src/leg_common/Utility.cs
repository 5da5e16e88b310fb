using System;
using System.Text;

namespace leg_common
{
    public static class Utility
    {
        private static Random oRandom = new Random();

        /// <summary>
        /// The text without the double quotes around it.
        /// </summary>
        public static string StripQuotes(string sText)
        {
            return sText.Trim('"');
        }

        /// <summary>
        /// A string of letters and digits.
        /// </summary>
        public static string RandomString(int iLength)
        {
            string sChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            StringBuilder sbResult = new StringBuilder();
            for (int i = 0; i < iLength; i++)
            {
                sbResult.Append(sChars[oRandom.Next(sChars.Length)]);
            }
            return sbResult.ToString();
        }
    }
}
