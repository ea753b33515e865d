/*
 * Declares plain data types only: enums and structs with public fields, split over two namespaces,
 * with no methods.
 */
namespace Seltetix
{
    public enum BeamStyle
    {
        KL, WKL, L, LL, KZL, JL, JCL, CTL, TJL, JLL
    }
    public struct Beam_T
    {
        public string Text;
    }
}

namespace Seltetix.Beam
{
    /// <summary>
    /// Jin 
    /// </summary>
    public enum BeamJinType : byte
    {
        /// <summary>
        /// Values are explicit and not in declaration order, so conversions from byte depend on
        /// these numbers.
        /// </summary>
        MianJin = 2, DiJin = 1, YaoJin = 3, JaLi = 4
    }
    public enum BeamType : byte
    {
        /// <summary>
        /// Unknown is zero, so a default BeamType reads as Unknown; L and KL follow as 1 and 2.
        /// </summary>
        Unknown = 0, L, KL
    }
    public struct BeamJinFormat
    {
        public char BT;
        public string Data;
        public string Sep;
    }
}
