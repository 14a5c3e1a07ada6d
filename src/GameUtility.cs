/*
 * Static helpers that turn integer money and time amounts into coin counts and display strings.
 */
using UnityEngine;

namespace Obdevia.Games.My90s
{     
    public static class GameUtility
    {
        private static readonly int[] _moneyUnits = new []{ 50, 20, 10, 5, 2, 1};

        //将总钱数转换成数组.
        public static int[] ExchangeMoney(int total)
        {
            int[] result = new int[_moneyUnits.Length];

            // Greedy split from the largest unit down, which relies on the array's descending
            // order. The final unit is 1, so the remainder fills the last slot: 87 gives
            // [1,1,1,1,1,0].
            for (int i = 0; i < _moneyUnits.Length - 1; i++)
            {
                var unit = _moneyUnits[i];
                result[i] = total / unit;
                total = total % unit;
            }
            result[_moneyUnits.Length - 1] = total;

            return result;
        }

        //将总钱数转换成字符串.
        public static string MoneyToString(int total)
        {
            string yuanUnit = "元";
            string jiaoUnit = "角";

            // total is counted in jiao, ten per yuan: 123 gives 12 元 3 角, 7 gives 7 角 and 20 gives
            // 2 元 0 角.
            int yuan = total / 10;
            int jiao = total % 10;

            string s = jiao + " " + jiaoUnit;
            if (yuan > 0)
            {
                s = yuan + " " + yuanUnit + " " + s;
            }

            return s;
        }

        /// <summary>
        /// 冷却时间 秒数转\n分:秒  格式化函数
        /// </summary>
        /// <returns>The time string.</returns>
        /// <param name="total">Total.</param>
        public static string CoolDownTimeString(int total)
        {
            // 125 seconds gives 2 : 05; only the seconds are zero-padded.
            int minutes = total/60;
            int seconds = total%60;
            string paddedSeconds = seconds < 10 ? "0" + seconds : seconds.ToString();

            return minutes + " : " + paddedSeconds;
        }
    }
}
