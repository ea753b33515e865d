/*
 * Packs a position, a type and a signed length into one int and reads them back. Bits 0 to 15 hold
 * X, 16 to 27 the length's size, bit 28 its sign and 29 to 31 the type.
 */
using System;

namespace Seltetix.梁
{
    public struct JeTouData
    {
        public uint X;

        public uint JType;
        public int Length;
        public JeTouData(uint x, uint ty, int len)
        {
            X = x;
            JType = ty;
            Length = len;
        }
        public JeTouData(int value)
        {
            X = (uint)(value & 0xFFFF);
            // Casting to uint before shifting keeps types 4 to 7, which make the int negative,
            // free of sign bits.
            JType = (uint)value >> 29;
            uint l = (uint)value >> 16;
            l = l & 0x1FFF;
            uint ps = l >> 12;
            Length = ((int)l & 0xFFF);
            if (ps == 1)
            {
                Length = -Length;
            }

        }
        public int ToData
        {
            get
            {
                int ps = Length<0 ?1:0;
                var l = (uint)Math.Abs(Length);
                // Fields out of range are clamped, not wrapped, for example a length of 5000
                // becomes 4095.
                if (l > 0xFFF)
                {
                    l = 0xFFF;
                }
                var x = X;
                if (x> 0xFFFF)
                {
                    x = 0xFFFF;
                }
                var ty = JType;
                if (ty > 0x7)
                {
                    ty = 0x7;
                }
                return (int)( x | (l<<16) | (ps << 28) + (ty<<29));
            }
        }

    }
}
