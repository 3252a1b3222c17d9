/*
 * Maps AIType to a Japanese label by using its int value as an index into three strings.
 */
namespace Syrobex
{
    public static class AITypeExt
    {
        public static string DisplayName(this AppDefine.AIType aiType)
        {
            var dispName = new string[] { "平常", "積極的", "消極的" };
            // Values outside 0–2 throw IndexOutOfRangeException.
            return dispName[(int)aiType];
        }
    }
}
