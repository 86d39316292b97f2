using System;

namespace SyviDex.Common
{
    /// <summary>
    ///     公用函数，其他地方用到的公用函数都在这里
    /// </summary>
    class Function
    {
        private static Random RndSeed = new Random();

        public static string GenerateRndNonce()
        {
            // The upper bound of Next is exclusive, so each part is 1 to 99999998. Padding to 8
            // digits makes every nonce exactly 32 digits long.
            int key1 = RndSeed.Next(1, 99999999);
            string code = key1.ToString("00000000") + RndSeed.Next(1, 99999999).ToString("00000000") +
                          RndSeed.Next(1, 99999999).ToString("00000000") + RndSeed.Next(1, 99999999).ToString("00000000");
            return code;
        }
    }
}
