/*
 * Converts Unity vectors, quaternions and the Util range and id types to and from compact text.
 * Vector parts are separated by commas, id records by colons and ranges by a tilde. Each parser
 * splits on its character, drops empty pieces and parses each part, and the record parsers pass
 * their range part to String2IntRange.
 */
using System.Globalization;
using UnityEngine;

namespace Valvara.Util
{
    /// <summary>
    /// 单位  亿（吉） 兆（太）  京(拍) 垓(艾) 秭(尧) 穰(柔) 沟(恺) 涧(咉) 正 载 极 恒河沙 阿僧只 那由他
    /// 1           10^8     10^12   10^16    10^20  10^24 10^28  10^32  10^36   10^40 10^44  10^48  10^56    10^64    10^72    
    /// </summary>
    public static class String2Util
    {
        private static string[] units = new string[]
{
            "", "万", "亿", "兆", "京", "垓", "秭", "穰", "沟", "涧", "正", "载", "极", "恒", "阿", "那"
};
        public static string Vector22String(Vector2 value)
        {
            // Floats are written with the invariant culture, so the decimal separator is always a
            // period and can't be confused with the comma between parts. String2Vector2 reads them
            // back the same way.
            return value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture);
        }

        public static string Vector2Int2String(Vector2Int value)
        {
            return value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture);
        }

        public static string Vector32String(Vector3 value)
        {
            return value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.z.ToString(CultureInfo.InvariantCulture);
        }

        public static Vector2 String2Vector2(this string value)
        {
            // Empty pieces are dropped, so 1.5,,2 and a trailing comma still give (1.5, 2). Too
            // few parts throw an index exception, and extra parts are ignored.
            string[] data = value.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            return new Vector2(float.Parse(data[0], CultureInfo.InvariantCulture), float.Parse(data[1], CultureInfo.InvariantCulture));
        }

        public static Vector2Int String2Vector2Int(this string value)
        {
            string[] data = value.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // The integers are parsed with the current culture, unlike the float parsers here.
            return new Vector2Int(int.Parse(data[0]), int.Parse(data[1]));
        }



        public static Vector3 String2Vector3(this string value)
        {
            string[] data = value.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // For example, 1.5,2,-3 gives (1.5, 2, -3).
            return new Vector3(float.Parse(data[0], CultureInfo.InvariantCulture), float.Parse(data[1], CultureInfo.InvariantCulture), float.Parse(data[2], CultureInfo.InvariantCulture));
        }

        public static string Quaternion2String(Quaternion value)
        {
            return value.x.ToString(CultureInfo.InvariantCulture) + "," + value.y.ToString(CultureInfo.InvariantCulture) + "," + value.z.ToString(CultureInfo.InvariantCulture) + "," + value.w.ToString(CultureInfo.InvariantCulture);
        }

        public static Quaternion String2Quaternion(this string value)
        {
            string[] data = value.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // Reads x, y, z and w in the order Quaternion2String writes them, and uses the values
            // as given without normalising.
            return new Quaternion(float.Parse(data[0], CultureInfo.InvariantCulture), float.Parse(data[1], CultureInfo.InvariantCulture), float.Parse(data[2], CultureInfo.InvariantCulture), float.Parse(data[3], CultureInfo.InvariantCulture));
        }

        public static IDCount String2IDCount(this string value)
        {
            string[] data = value.Split(":".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // The first colon ends the id, so an id can't contain a colon. For example, wood:5
            // gives id wood with count 5.
            return new IDCount(data[0], int.Parse(data[1]));
        }

        public static IDRange String2IDRange(this string value)
        {
            string[] data = value.Split(":".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            return new IDRange(data[0], String2IntRange(data[1]));
        }

        public static IDRangeCount String2IDRangeCount(this string value)
        {
            string[] data = value.Split(":".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // Splits on colons first and then splits the range on the tilde: a:2~4:3 gives id a,
            // range 2 to 4 and count 3.
            return new IDRangeCount(data[0], String2IntRange(data[1]), int.Parse(data[2]));
        }

        public static string RangeInt2String(RangeInt value)
        {
            // Writes the range's start and its length, not its end, joined by a tilde.
            return value.start.ToString() + "~" + value.length.ToString();
        }

        public static IntRange String2IntRange(this string value)
        {
            string[] data = value.Split("~".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // A leading minus survives the split, so -3~5 parses to min -3 and max 5. The values
            // are stored without checking that min <= max.
            return new IntRange(int.Parse(data[0]), int.Parse(data[1]));
        }


        public static RangeFloat String2RangeFloat(this string value)
        {
            string[] data = value.Split("~".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // The invariant culture matches the float writers above, so 0.5~1.5 reads the same in
            // every locale.
            return new RangeFloat(float.Parse(data[0], CultureInfo.InvariantCulture), float.Parse(data[1], CultureInfo.InvariantCulture));
        }
    }
}
