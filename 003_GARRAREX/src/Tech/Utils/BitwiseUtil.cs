/*
 * Sets, clears and tests single int bits with a shifted 1 mask; the assignments change only the
 * local parameter, so each result comes back as the return value.
 */
using System.Runtime.CompilerServices;

namespace GARRAREX.Tech.Utils
{
    public static class BitwiseUtil
    {
        public const int AllOne = -1;  // 111_b
        public const int AllZero = 0;  // 000_b
        
        /// <summary>
        /// Example: 11 (0b1011) with position 1 becomes 9 (0b1001); C# masks an int shift count to
        /// its low five bits, so position 32 acts as position 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int SetBitTo0(int input, int position) => input &= ~(0b1 << position);
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int SetBitTo1(int input, int position) => input |= 0b1 << position;
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int SetBit(this int input, int position, bool value)
        {
            return value ? input |= 0b1 << position : input &= ~(0b1 << position);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsBit1(this int input, int position) => (input & (0b1 << position)) != AllZero;
    }
}
