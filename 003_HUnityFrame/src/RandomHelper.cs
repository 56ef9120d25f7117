/*
 * Shared random helpers over one static System.Random: a float draw, an integer range, and a
 * weighted index pick.
 */
using System;

namespace HUnityFrame
{
    public static class RandomHelper
    {
        public static Random random = new Random();

        /// <summary>
        /// 0到1之间的随机小数
        /// </summary>
        public static float RandFloat01()
        {
            return (float)random.NextDouble();
        }

        /// <summary>
        /// 随机整数 [min, max)
        /// </summary>
        public static int RandomNumber(int min, int max)
        {
            // Equal min and max return min; a min above max makes Next throw
            // ArgumentOutOfRangeException.
            return random.Next(min, max);
        }

        /// <summary>
        /// 按权重随机，返回下标；没有权重时返回-1
        /// </summary>
        public static int RandomByWeight(int[] weights)
        {
            int total = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                total += weights[i];
            }
            if (total <= 0)
            {
                return -1;
            }
            // With weights {2, 0, 3} the total is 5: draws 0 to 1 give index 0, draws 2 to 4 give
            // index 2, and the zero weight is never picked.
            int value = random.Next(0, total);
            for (int i = 0; i < weights.Length; i++)
            {
                value -= weights[i];
                if (value < 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
