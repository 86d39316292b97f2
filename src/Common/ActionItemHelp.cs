/*
 * Tells whether an integer action type is one of a fixed set of supported codes.
 */
namespace SyviDex.Common
{
    public class ActionItemHelp
    {
        /// <summary>
        /// Returns true for exactly ten codes: 1 to 4, 10 to 13, 101 and 102. Any other value, such
        /// as 0, 5 or a negative number, returns false.
        /// </summary>
        public static bool SupportActionType(int actionType)
        {
            switch (actionType)
            {
                case 1:
                    return true;
                case 2:
                    return true;
                case 3:
                    return true;
                case 4:
                    return true;
                case 10:
                    return true;
                case 11:
                    return true;
                case 12:
                    return true;
                case 13:
                    return true;
                case 101:
                    return true;
                case 102:
                    return true;
                default:
                    return false;
            }
        }
    }
}
