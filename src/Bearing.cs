/*
 * Holds the spec text and parsed bar specs at a support between two Bridge spans, Lobj on the left
 * and Robj on the right. Ltext and Rtext pick a usable spec string: this support's own text first,
 * then the neighbouring span's TJing, then the other side's text, then beam.JiZhu.TJing. SetData
 * parses both strings and then calls the right span's SetData, which calls its own right support
 * in turn, so one call on the leftmost object fills the whole chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eBeam;
using JB_ZJ_B = Seltetix.Beam.E_JB_ZJ;
using System.Runtime.CompilerServices;
namespace Seltetix
{
    class Bearing
    {
        public EBeam beam;
        public Bridge Lobj;
        public Bridge Robj;
        public uint Length;
        public double X;
        string _Ltext = "";
        string _Rtext = "";

        public List<List<JB_ZJ_B>> LJIN;
        public List<List<JB_ZJ_B>> RJIN;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bearing(uint l, string ltext, string rtext)
        {

            Length = l;
            _Ltext = ltext;
            _Rtext = rtext;
        }

        public string Ltext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Fallback order for the left side is own left text, left span's TJing, own right
                // text, then the beam default. beam must be set when all of these are blank.
                if (!string.IsNullOrWhiteSpace(_Ltext))
                {
                    return _Ltext;
                }
                if (Lobj != null && !string.IsNullOrWhiteSpace(Lobj.TJing))
                {
                    return Lobj.TJing;
                }
                if (!string.IsNullOrWhiteSpace(_Rtext))
                {
                    return _Rtext;
                }
                return beam.JiZhu.TJing;
            }
        }
        public string Rtext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!string.IsNullOrWhiteSpace(_Rtext))
                {
                    return _Rtext;
                }
                if (Robj != null && !string.IsNullOrWhiteSpace(Robj.TJing))
                { return Robj.TJing; }
                if (!string.IsNullOrWhiteSpace(_Ltext))
                {
                    return _Ltext;
                }
                return beam.JiZhu.TJing;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData()
        {
            string Tjin = Ltext;
            // Steel.Extract receives a local copy by ref, so whatever it does to the string leaves
            // the stored texts unchanged. Its result is cast to rows of bar specs.
            LJIN = (List<List<JB_ZJ_B>>)Steel.Extract(8, ref Tjin, false);
            Tjin = Rtext;
            RJIN = (List<List<JB_ZJ_B>>)Steel.Extract(8, ref Tjin, false);
            if (Robj != null) { Robj.SetData(); }
        }

        public uint maxLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Longest of the adjacent spans, or 0 when there are none. Bridge.SetData passes
                // it to ComFunc_1 when trimming span ends.
                if (Lobj == null && Robj == null)
                {
                    return 0;
                }
                if (Lobj == null)
                {
                    return Robj.Length;
                }
                if (Robj == null)
                {
                    return Lobj.Length;
                }
                return Math.Max(Lobj.Length, Robj.Length);
            }
        }
    }
}
