/*
 * Culture-independent conversions between objects, strings and integers.
 */
using System;
using System.Globalization;

namespace DllShare
{
    public class CFunction
    {
        /// <summary>
        /// 数値に変換する。変換できない場合は 0
        /// </summary>
        public static int ObjectToInt(object Value)
        {
            int Ret;
            // Example: "42" and " -7 " give 42 and -7, but 3.7 becomes "3.7", which is not an
            // integer, so 0; null becomes "" and also 0.
            if (int.TryParse(ObjectToString(Value), NumberStyles.Integer, CultureInfo.InvariantCulture, out Ret))
                return Ret;
            return 0;
        }
        /// <summary>
        /// 文字列に変換する (小数点は常に '.')。null は ""
        /// </summary>
        public static string ObjectToString(object Value)
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }
}
