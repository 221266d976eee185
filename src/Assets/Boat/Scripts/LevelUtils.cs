using System.Linq;

namespace Assets.Boat.Scripts
{
    public class LevelUtils
    {
        /// <summary>
        /// True if the text contains a plus or minus sign anywhere, for example "3+2" or "5-?".
        /// </summary>
        public static bool IsEval(string text)
        {
            return text.Contains("+") | text.Contains("-");
        }

        public static bool IsMiss(string text)
        {
            return text.Contains("?");
        }

        /// <summary>
        /// Splits on commas without trimming, so "a, b" yields "a" and " b".
        /// </summary>
        public static string[] SplitCaption(string caption)
        {
            return caption.Split(new[] { ',' });
        }

        /// <summary>
        /// The single symbols of a caption or excess list, skipping commas and whitespace, so
        /// "a, bc" yields "a", "b" and "c". Null gives an empty array.
        /// </summary>
        public static string[] Split(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }
            return text.Where(ch => ch != ',' && !char.IsWhiteSpace(ch)).Select(ch => ch.ToString()).ToArray();
        }

        /// <summary>
        /// True only for a single character that is not an ASCII digit, so "A" and "+" qualify but
        /// "AB" and "7" do not.
        /// </summary>
        public static bool IsLetter(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            if (value.Length > 1)
            {
                return false;
            }
            var ch = value[0];
            return !IsDigit(ch);
        }

        public static bool IsDigit(char ch)
        {
            return ch >= '0' && ch <= '9';
        }
    }
}
