/*
 * Builds rows of BeamJin bars from parsed bar specs, then joins bars across neighbouring groups
 * from left to right. A left bar that is matched takes over the slot of the right bar it joined.
 * CreateTJinS lays out each row over a height range. ConnectCentral, ConnectSupport and
 * ConnectCross pair up rows and pass each pair to ConnectBeamJoinS, which matches bars by spec and
 * height through GetBeamPai and then stretches unmatched bars by offsets the caller supplies. The
 * static FORCE flag, shared by every call, selects spec-only or distance-based matching; Tg marks
 * a joined bar and Tg2 is a scratch claim flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using eBeam;
using JB_ZJ_B = Seltetix.Beam.E_JB_ZJ;
using System.Runtime.CompilerServices;

namespace Seltetix
{
    public static class BeamTool
    {
        /// <summary>
        /// Global switch read by GetBeamPai and ConnectBeamJoinS. When true, left and right bars
        /// are matched only by equal JB and ZJ spec; when false, by end and start heights. Promote
        /// turns it off for its own duration and restores it.
        /// </summary>
        public static bool FORCE = true;
        /// <summary>
        /// Distance limit for the first pass of distance matching in ConnectBeamJoinS: a pair
        /// farther apart than this ends that pass.
        /// </summary>
        public static int SupportVal_1 = 30;
        /// <summary>
        /// Slack added below rby and above rty when GetBeamPai checks whether a left bar's EY falls
        /// inside the right group's height range.
        /// </summary>
        public static int SupportVal_2 = 30;
        /// <summary>
        /// Largest bottom or top offset that still allows the index-by-index fast path in
        /// ConnectBeamJoinS. It is also the largest distance accepted in its second pass, unless
        /// the two ranges nearly coincide.
        /// </summary>
        public static int SupportVal_3 = 50;

        /// <summary>
        /// 创建托筋对象
        /// </summary>
        /// <param name="dts"></param>
        /// <param name="by"></param>
        /// <param name="ty"></param>
        /// <param name="z"></param>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Lyan"></param>
        /// <param name="Ryan"></param>
        /// <param name="isB"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<List<BeamJin>> CreateTJinS(
            List<List<JB_ZJ_B>> dts,
            double by, double ty,
            double z,
            double x1, double x2,
            Func<BeamJin, int> Lyan = null, Func<BeamJin, int> Ryan = null,
            bool isB = false
            )
        {

            // Rows are spread evenly between by and ty. A range under 1 returns null rather than
            // an empty list, so callers must check. Example: by=0 and ty=300 with four specs in a
            // row gives heights 0, 100, 200 and 300.
            double length1 = ty - by;
            if (length1 < 1.0)
            { return null; }
            List<List<BeamJin>> outList = new List<List<BeamJin>>();
            // i is 1-based so that Pai records row numbers starting at 1.
            for (int i = 1; i <= dts.Count; i++)
            {

                List<JB_ZJ_B> ls = dts[i - 1];
                List<BeamJin> list1 = new List<BeamJin>();
                // A row with a single spec gets spacing 0, so its only bar sits at by.
                double length2 = ls.Count > 1 ? length1 / (ls.Count - 1) : 0;
                double zy = by;

                foreach (JB_ZJ_B q1 in ls)
                {
                    BeamJin beamJin = new BeamJin(q1, x1, x2, zy, zy, z, z);
                    beamJin.Pai = i;
                    // Lyan and Ryan return extra length: Lyan moves SX left and Ryan moves EX
                    // right. Either can be null, which leaves that end as built.
                    if (Lyan != null)
                    {
                        beamJin.SX = beamJin.SX - Lyan(beamJin);
                    }
                    if (Ryan != null)
                    {
                        beamJin.EX = beamJin.EX + Ryan(beamJin);
                    }
                    list1.Add(beamJin);
                    zy += length2;
                }
                // Each following row is offset by 50 in z, upward for isB and downward otherwise,
                // so the third row sits 100 from the first.
                if (isB)
                { z += 50; }
                else { z += -50; }
                outList.Add(list1);
            }
            return outList;
        }


        #region 
        //左右托角连接
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetBeamPai(List<BeamJin> ls, List<BeamJin> rs, out List<BeamPai> outJS,
            double lby, double lty, double rby, double rty, bool delTg = false
            )
        {
            // One BeamPai per left bar, at the same index as in ls; the list is returned through
            // outJS.
            BeamPai[] outArr = new BeamPai[ls.Count];
            if (FORCE)
            {
                // con1 requires the two height spans to differ by under 51; con2 requires both
                // tops and both bottoms to lie within 51 of each other. Example: lby 0, lty 300,
                // rby 20, rty 340 gives a span difference of 20 and offsets of 40 and 20, so spec
                // matching runs.
                bool con1 = Math.Abs(Math.Abs(lty - lby) - Math.Abs(rty - rby)) < 51.0;
                bool con2 = Math.Abs(rty - lty) < 51.0 && Math.Abs(rby - lby) < 51.0;
                for (int i = 0; i < ls.Count; i++)
                {
                    bool found = false;
                    if (con1 && con2)
                    {
                        for (int j = 0; j < rs.Count; j++)
                        {
                            // Each left bar takes the first right bar with the same JB and ZJ that
                            // no earlier left bar has claimed. Tg2 holds the claim, so duplicate
                            // specs pair off in order.
                            if (rs[j].Tg2 == 0 && ls[i].ZJ.JB == rs[j].ZJ.JB && ls[i].ZJ.ZJ == rs[j].ZJ.ZJ)
                            {
                                rs[j].Tg2 = 1;
                                // Both indices point at the same right bar and both distances are
                                // 0.
                                outArr[i] = new BeamPai(i, j, j, 0, 0);
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        outArr[i] = new BeamPai(i, -1, -1, 0, 0);
                    }
                }
                outJS = outArr.ToList();
                //强制匹配 不需要下面的操作 跳过
                for (int i = 0; i < rs.Count; i++)
                {
                    // Clearing Tg2 here stops claims from this call from blocking matches in the
                    // next one.
                    rs[i].Tg2 = 0;
                }
                return;
            }
            else
            {
                // Holds the previous left bar's tI as found, before any de-duplication.
                int oldTI = -1;
                //匹配左侧托角 右侧托角
                for (int i = 0; i < ls.Count; i++)
                {
                    BeamJin lj = ls[i];
                    int tI = -1;//上面托角编号
                    int bI = -1;//下面托角编号
                    int pI = -1;//构件编号

                    if (delTg)
                    {
                        lj.Tg = 0;//删除其他方式连接
                    }
                    //左侧托角结尾高度 在右侧的 托角底线上 和 托角顶线上
                    if (lj.EY >= rby - SupportVal_2 && lj.EY <= (rty + SupportVal_2))
                    {
                        //遍历右侧托角寻找边线与上面相交的构件 和边线和下面相交构件
                        for (int j = 0; j < rs.Count; j++)
                        {
                            BeamJin ext = rs[j];
                            // The breaks rely on rs being ordered by rising SY, as CreateTJinS
                            // builds rows. Right bars at or below lby are skipped, and the scan
                            // stops at the first bar at or above lty.
                            if (ext.SY > lby)
                            {
                                if (ext.SY >= lty)
                                {
                                    break;
                                }
                                else if (ext.SY - 1 <= lj.EY)
                                {
                                    // tI ends as the last right bar whose SY is no more than 1
                                    // above lj.EY; bI is the first bar higher than that. Example:
                                    // lby 50, lty 300, lj.EY 150 and right SY values 100 and 200
                                    // give tI 0 and bI 1.
                                    tI = j;

                                }
                                else if (ext.SY + 1 > lj.EY)
                                {
                                    bI = j;
                                    break;
                                }

                            }
                        }
                    }
                    pI = tI;//上个已匹配的托角
                    if (i > 0)
                    {
                        // Neighbouring left bars may not share a right bar. A tI equal to the
                        // previous bar's raw tI is dropped. If this bar's bI equals the previous
                        // bar's tI, the previous bar gives that index up and its tL is reset.
                        BeamPai bJoin = outArr[i - 1];//前一个的结果

                        //如果前一个结果已经匹配 左侧托角位置为下个构件
                        if (tI > -1 && tI == oldTI)
                            tI = -1;
                        //如果 下面匹配的编号为前一个构件上面匹配的编号 前一个的上面不匹配它
                        if (bI > -1 && bI == bJoin.tI)
                        {
                            bJoin.tI = -1;
                            bJoin.tL = 0;
                            // The changed entry is written back into outArr so the change is kept.
                            outArr[i - 1] = bJoin;
                        }
                    }
                    oldTI = pI;
                    // Distances are the absolute gaps between the left end height and the chosen
                    // right start height, or 0 when no bar was found.
                    double t = tI == -1 ? 0.0 : Math.Abs(lj.EY - rs[tI].SY);
                    double b = bI == -1 ? 0.0 : Math.Abs(lj.EY - rs[bI].SY);
                    outArr[i] = new BeamPai(i, tI, bI, t, b);

                }
                outJS = outArr.ToList();
                return;

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool PickList(List<BeamJin> ls, List<BeamJin> rs)
        {
            // Returns true only when both lists are non-null and equally long, and every
            // position's ZJ compares equal under the != operator. ConnectBeamJoinS then joins the
            // bars by index.
            if (ls == null || rs == null)
            { return false; }
            if (ls.Count != rs.Count)
            {
                return false;
            }
            for (int i = 0; i < ls.Count; i++)
            {
                if (ls[i].ZJ != rs[i].ZJ)
                {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ConnectBeamJoinS(
            List<BeamJin> ls, List<BeamJin> rs,
            double lby, double lty, double rby, double rty, bool delTg,
            Func<BeamJin, BeamJin, bool> TaoJan = null
            )
        {
            // A join calls lj.Rjoin(rj), sets lj.Tg to 1 and puts lj into rj's slot in rs.
            // Afterwards rs holds the left bar object, and later matching sees Tg 1 there and
            // skips it.
            if (ls == null || rs == null)
            { return; }
            // Fast path: identical spec sequences whose bottoms and tops are within SupportVal_3
            // are joined position by position. For example lby 0 with rby 40 still qualifies, but
            // rby 60 does not.
            if (PickList(ls, rs) && Math.Abs(lby - rby) <= SupportVal_3 && Math.Abs(lty - rty) <= SupportVal_3)
            {
                for (int i = 0; i < ls.Count; i++)
                {
                    if (rs[i].Tg == 0)
                    {
                        if (TaoJan == null || TaoJan(ls[i], rs[i]))
                        {
                            ls[i].Rjoin(rs[i]);
                            ls[i].Tg = 1;
                            rs[i] = ls[i];
                        }
                    }
                }
                return;
            }
            List<BeamPai> arr;
            GetBeamPai(ls, rs, out arr, lby, lty, rby, rty, delTg);
            // Pairs are sorted so the closest are handled first.
            arr = arr.OrderBy(p => p.MinLength).ToList();
            if (FORCE)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    BeamJin lj = ls[arr[i].I];
                    // With delTg, Tg is reset before the join test, so a bar not joined here
                    // reads 0 afterwards. Without it a bar joined earlier keeps its mark.
                    if (delTg) lj.Tg = 0;
                    // Pairs flagged isZero are removed from arr, and the index steps back so the
                    // next pair is not skipped.
                    if (arr[i].isZero)
                    {
                        arr.RemoveAt(i);
                        i--;
                        continue;
                    }
                    // In forced mode bI is the spec-matched right index, so ZJ is not checked
                    // again here.
                    int bint = arr[i].bI;
                    BeamJin rj = rs[bint];
                    if (rj.Tg == 0)
                    {
                        if (TaoJan == null || TaoJan(lj, rj))
                        {
                            lj.Rjoin(rj);
                            lj.Tg = 1;
                            rs[bint] = lj;
                            arr.RemoveAt(i);
                            i--;
                        }
                    }
                }
                return;
            }

            // First pass over the distance-ordered pairs. Because of the sort, the first pair
            // farther apart than SupportVal_1 ends the pass.
            for (int i = 0; i < arr.Count; i++)
            {
                if (arr[i].isZero)
                {
                    arr.RemoveAt(i);
                    i--;
                    continue;
                }
                else if (arr[i].MinLength > SupportVal_1)
                {
                    break;
                }
                //构件j
                BeamJin j = ls[arr[i].I];
                //匹配间距3
                int ji = !arr[i].EqualLength ? arr[i].MinIndex() : arr[i].bI;
                // When there are two candidates whose distances differ by under 10, a left bar
                // ending nearer lty than lby takes tI instead. Example: lby 0, lty 300 and j.EY
                // 250 compare 250 with 50, so tI is used.
                if (arr[i].Count == 2 && Math.Abs(arr[i].bL - arr[i].tL) < 10 && Math.Abs(lby - j.EY) > Math.Abs(lty - j.EY))
                {
                    ji = arr[i].tI;
                }
                BeamJin n = rs[ji];
                // A join needs an unused right bar with the same ZJ and, if given, TaoJan's
                // approval. Joined pairs leave arr.
                if (n.Tg == 0 && j.ZJ == n.ZJ)
                {
                    if (TaoJan == null || TaoJan(j, n))
                    {
                        j.Rjoin(n);
                        j.Tg = 1;
                        rs[ji] = j;
                        arr.RemoveAt(i);
                        i--;
                    }
                }
            }
            // The second pass handles the remaining pairs in order of left-bar SX.
            arr = arr.OrderBy(p => ls[p.I].SX).ToList();


            // switchList lifts the SupportVal_3 distance limit when both group ranges coincide
            // within 2.
            bool switchList = Math.Abs(lby - rby) < 2 && Math.Abs(lty - rty) < 2;
            for (int i = 0; i < arr.Count; i++)
            {
                BeamPai item = arr[i];
                BeamJin j = ls[item.I];
                //寻找连接对象 有匹配的删除 没匹配的删除

                if (item.bI != -1 && rs[item.bI].Tg > 0)
                {
                    // Candidates whose right bar already has Tg set, whether from the first pass
                    // or an earlier pair here, are dropped.
                    item.bI = -1;
                }
                if (item.tI != -1 && rs[item.tI].Tg > 0)
                {
                    item.tI = -1;
                }
                //获取距离最近的一个构件 去掉其他连接
                if (item.Count == 2)
                {
                    // When both candidates survive, only the one returned by MinIndex(ls, rs, lby,
                    // lty) is kept.
                    if (item.MinIndex(ls, rs, lby, lty) == item.bI)
                    {
                        item.tI = -1;
                    }
                    else { item.bI = -1; }
                }
                // bI is tried first; tI is only used when no bI remains.
                if (item.bI != -1)
                {
                    if (rs[item.bI].ZJ == j.ZJ && (TaoJan == null || TaoJan(j, rs[item.bI])))
                    {
                        if (item.bL <= SupportVal_3 || switchList)
                        {
                            j.Rjoin(rs[item.bI]);
                            j.Tg = 1;
                            rs[item.bI] = j;
                        }
                    }
                }
                else if (item.tI != -1)
                {
                    if (rs[item.tI].ZJ == j.ZJ)
                    {
                        if (TaoJan == null || TaoJan(j, rs[item.tI]))
                        {
                            if (item.tL <= SupportVal_3 || switchList)
                            {
                                j.Rjoin(rs[item.tI]);
                                j.Tg = 1;
                                rs[item.tI] = j;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 从长度筛选构件
        /// </summary>
        /// <param name="ls"></param>
        /// <param name="cs"></param>
        /// <param name="rs"></param>
        /// <param name="by"></param>
        /// <param name="ty"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Promote(
            List<BeamJin> ls, List<BeamJin> cs, List<BeamJin> rs,
            double by, double ty
            )
        {
            // Nothing happens without centre bars.
            if (cs == null || cs.Count == 0)
            {
                return;
            }

            // FORCE is saved in F and turned off so that GetBeamPai matches by distance; it is
            // restored below. F also decides whether the callbacks may move any bar.
            bool F = FORCE;
            FORCE = false;
            // If FORCE was off on entry, a matched centre bar is made to start where its nearest
            // left bar ends. With FORCE on, the matching still runs but no bar is moved.
            Action<BeamPai> lac = delegate(BeamPai p)//.SX=ls[pi].EX
            {
                if (!p.isZero)
                {
                    if (!F)
                    {
                        cs[p.I].SX = ls[p.MinIndex()].EX;
                    }
                }
            };
            // Mirror of lac: the centre bar's EX is pulled to the start of its nearest right bar.
            Action<BeamPai> rac = delegate(BeamPai p)
            {
                if (!p.isZero)
                {
                    if (!F)
                    {
                        cs[p.I].EX = rs[p.MinIndex()].SX;
                    }
                }
            };
            //交换开始 与左侧交换
            List<BeamPai> outJS = null;
            if (ls != null && ls.Count > 0)//左侧托角与中心托角对比
            {
                // cs is passed as the left list, so each BeamPai.I indexes a centre bar; both
                // height ranges are by to ty.
                GetBeamPai(cs, ls, out outJS, by, ty, by, ty, false);
                outJS.ForEach(lac);
            }
            if (rs != null && rs.Count > 0)
            {
                GetBeamPai(cs, rs, out outJS, by, ty, by, ty, false);
                outJS.ForEach(rac);
            }
            // After FORCE is restored, centre bars no longer than 50 are removed. For example SX
            // 1000 with EX 1040 or 1050 is dropped.
            FORCE = F;
            //交换结束 删除中心托角 长度小于50的
            cs.RemoveAll(g => g.SX >= g.EX - 50);

        }

        /// <summary>
        /// 连接中心托角与左右托角
        /// </summary>
        /// <param name="ls"></param>
        /// <param name="cs"></param>
        /// <param name="rs"></param>
        /// <param name="by"></param>
        /// <param name="ty"></param>
        /// <param name="Daje"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ConnectCentralB(
            List<BeamJin> ls, List<BeamJin> cs, List<BeamJin> rs,
            double by, double ty,
            Func<BeamJin, bool, int> Daje
            )
        {


            // Promote runs first, so centre bars are already moved and filtered before any
            // joining.
            Promote(
                ls, cs, rs,
                by, ty);//交换构件方向 交换类型
                     //如果中心托角存在 那么左边托角和中托角对比高度 直接重组托角
            if (ls != null && cs != null)
            {
                // Left bars are joined to centre bars, with Tg cleared on the left bars first.
                // Centre slots that end up holding a joined left bar read Tg 1, so only centre
                // bars still at Tg 0 get SX lowered by Daje(bar, SB).
                ConnectBeamJoinS(ls, cs, by, ty, by, ty, true);
                foreach (BeamJin q1 in cs)
                {
                    if (q1.Tg == 0)
                    {
                        q1.SX -= Daje(q1, q1.SB);
                    }
                }
            }

            //如果中心托角存在 那么右边托角和中托角对比高度 直接重组托角
            if (rs != null && cs != null)
            {
                // EX values are saved so that centre bars whose end did not move up by at least 1
                // during the join can be found; those get Daje(bar, EB) added to EX.
                double[] oldEX = cs.Select(j => j.EX).ToArray();


                ConnectBeamJoinS(cs, rs, by, ty, by, ty, false);
                for (int i = 0; i < cs.Count; i++)
                {
                    if (cs[i].EX < oldEX[i] + 1.0)
                    {
                        cs[i].EX += Daje(cs[i], cs[i].EB);
                    }
                }
            }
            //如果左侧托角右侧托角同时存在 那么重组托角
            if (ls != null && rs != null)
            {
                // Left bars are joined directly to right bars, for bars that bypass the centre.
                // The predicate needs the left end within 50 of the right start, a left bar not
                // yet joined, and two distinct objects, because rs slots may already hold a left
                // bar passed on through cs.
                ConnectBeamJoinS(ls, rs, by, ty, by, ty, false,
                    (BeamJin j1, BeamJin j2) =>
                    { return j1.EX >= j2.SX - 50 && !j1.Equals(j2) && j1.Tg == 0; }
                        );
            }
        }
        /// <summary>
        /// 连接中心托角与左右托角
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConnectCentral(
            List<List<BeamJin>> Ls, List<List<BeamJin>> Cs, List<List<BeamJin>> Rs,
            double by, double ty,
            Func<BeamJin, bool, int> Daje)
        {

            // Rows are processed by shared index while at least two of the three groups still have
            // a row there. A null outer list counts as having no rows.
            if (Ls == null && Cs == null && Rs == null)
            {
                return;
            }
            int i = 0;
            while (true)
            {
                List<BeamJin> cs = null;
                List<BeamJin> ls = null;
                List<BeamJin> rs = null;


                if (Ls != null && i < Ls.Count)
                {
                    ls = Ls[i];
                }
                if (Cs != null && i < Cs.Count)
                {
                    cs = Cs[i];
                }
                if (Rs != null && i < Rs.Count)
                {
                    rs = Rs[i];
                }

                // Stopping on any missing pair means that, for example, Ls with 3 rows, Cs with 1
                // row and Rs null processes only row 0.
                if (ls == null && cs == null)
                { return; }

                if (cs == null && rs == null)
                {
                    return;
                }
                if (ls == null && rs == null)
                { return; }

                ConnectCentralB(ls, cs, rs, by, ty, Daje);
                i++;
            }

        }

        /// <summary>
        /// 连接端部连续布置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConnectSupport(List<List<BeamJin>> ls, List<List<BeamJin>> rs
            , double lby, double lty, double rby, double rty
            , Func<BeamJin, int> Rmao, Func<BeamJin, int> Lmao)
        {

            if (ls != null)
            {
                // listInt records right rows already paired, so each right row serves at most one
                // left row.
                List<int> listInt = new List<int>();
                for (int i = 0; i < ls.Count; i++)
                {
                    bool con = true;
                    if (rs != null)
                    {
                        // A left row pairs with the first free right row whose first bar's SZ is
                        // within 31 of the left row's first bar EZ, for example -50 against -20.
                        double z = ls[i][0].EZ;
                        List<BeamJin> outList = null;
                        for (int j = 0; j < rs.Count; j++)
                        {
                            if (!listInt.Contains(j) && Math.Abs(z - rs[j][0].SZ) < 31)
                            {
                                outList = rs[j];
                                listInt.Add(j);
                                break;
                            }
                        }
                        //获取右侧系统
                        if (outList != null)
                        {
                            con = false;
                            // Once a row is paired, con is false and only left bars left unjoined
                            // are lengthened below.
                            ConnectBeamJoinS(ls[i], outList, lby, lty, rby, rty, true);
                        }
                    }
                    for (int j = 0; j < ls[i].Count; j++)
                    {
                        BeamJin q1 = ls[i][j];
                        // With no paired right row, every left bar gets Rmao added to EX.
                        if (q1.Tg == 0 || con)
                        { q1.EX += Rmao(q1); }
                    }
                }
            }
            if (rs != null)
            {
                for (int i = 0; i < rs.Count; i++)
                {
                    for (int j = 0; j < rs[i].Count; j++)
                    {
                        BeamJin q1 = rs[i][j];
                        // Right slots taken by joined left bars read Tg 1, so only unjoined right
                        // bars get their start moved back by Lmao.
                        if (q1.Tg == 0)
                        {
                            q1.SX -= Lmao(q1);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 连接交叉布置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConnectCross(List<List<BeamJin>> ls, List<List<BeamJin>> rs
            , double lby, double lty, double rby, double rty
            , Func<BeamJin, int> Rmao, Func<BeamJin, int> Lmao)
        {

            // Same flow as ConnectSupport, except that a join also requires the left bar's EB and
            // the right bar's SB to be false.
            Func<BeamJin, BeamJin, bool> TaoJan = (BeamJin a, BeamJin b) =>
                 { return a.EB == false && b.SB == false; };
            if (ls != null)
            {
                List<int> listInt = new List<int>();
                for (int i = 0; i < ls.Count; i++)
                {
                    bool con = true;
                    if (rs != null)
                    {
                        double z = ls[i][0].EZ;
                        List<BeamJin> outList = null;
                        for (int j = 0; j < rs.Count; j++)
                        {
                            if (!listInt.Contains(j) && Math.Abs(z - rs[j][0].SZ) < 31)
                            {
                                outList = rs[j];
                                listInt.Add(j);
                                break;
                            }
                        }
                        //获取右侧系统
                        if (outList != null)
                        {
                            con = false;
                            ConnectBeamJoinS(ls[i], outList, lby, lty, rby, rty, true, TaoJan);
                        }
                    }
                    for (int j = 0; j < ls[i].Count; j++)
                    {
                        BeamJin q1 = ls[i][j];
                        if (q1.Tg == 0 || con)
                        {
                            // Left bars with EB set keep their end X.
                            if (!q1.EB)
                            {
                                q1.EX += Rmao(q1);
                            }
                        }
                    }
                }
            }
            if (rs != null)
            {
                for (int i = 0; i < rs.Count; i++)
                {
                    for (int j = 0; j < rs[i].Count; j++)
                    {
                        BeamJin q1 = rs[i][j];
                        // Right bars with SB set keep their start X.
                        if (q1.Tg == 0 && q1.SB == false)
                        {
                            q1.SX -= Lmao(q1);
                        }
                    }
                }
            }

        }
        #endregion


        /// <summary>
        /// 获取变异数列
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetIntS(int count)
        {

            // Fills even slots with 0, 1, 2 and so on, and odd slots with count-1, count-2 and so
            // on. For an odd count the last value goes into the final even slot. Example: 5 gives
            // [0,4,1,3,2] and 4 gives [0,3,1,2].
            int a = count;
            int sm = 0;
            // sm is the number of high values: half the count, plus one when count is odd.
            if (a % 2 > 0)
            {
                sm = 1;
                a -= 1;
            }
            a /= 2;
            sm = sm + a;
            int[] outArr = new int[count];
            int dq = 0;
            for (int i = 0; i < a; i++)
            {
                outArr[dq] = i;
                dq += 2;
            }
            dq = 1;
            int j = count - 1;
            while (sm > 0)
            {
                sm--;
                // Only reached with an odd count, once the odd slots are full; the last index is
                // even and still empty.
                if (dq >= count)
                {
                    dq -= 1;
                }
                outArr[dq] = j;
                dq += 2;
                j -= 1;
            }
            return outArr;
        }
        /// <summary>
        /// 获取排布
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetIntS2(int count)
        {
            // A count under 2 gives {0}, and 2 gives {0,1}.
            if (count < 2) { return new int[1]; }
            else if (count == 2) { return new int[2] { 0, 1 }; }
            int[] outArr = GetIntS(count);
            int[] outS2 = new int[0];

            int fpi = 0;
            // From the GetIntS order, keeps positions 0 and 1 of each block of four, the second
            // only while i < count-2. Example: 5 gives [0,4,1,3,2] and keeps [0,4,2]; 6 keeps
            // [0,5,2].
            for (int i = 0; i < count; i += 4)
            {
                Array.Resize(ref outS2, fpi + 1);
                outS2[fpi] = outArr[i];
                fpi++;
                if (i < count - 2)
                {
                    Array.Resize(ref outS2, fpi + 1);
                    outS2[fpi] = outArr[i + 1];
                    fpi++;
                }
            }
            return outS2;
        }
        /// <summary>
        /// 获取排布
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetIntS2(int count, int zi)
        {
            // zi equal to 2 uses the block pattern above. Otherwise the result is the identity
            // order 0 to count-1 with some entries set to 0.
            if (zi == 2)
            {
                return GetIntS2(count);
            }
            if (count < 2) { return new int[1]; }
            else if (count == 2) { return new int[2] { 0, 1 }; }
            int[] outArr = new int[count];

            for (int i = 0; i < count; i++)
            {
                outArr[i] = i;
            }
            // zi at or above count leaves the identity order unchanged.
            if (zi >= count)
            { return outArr; }
            if (zi > 2)
            {
                zi -= 2;
            }

            // isFa lets the zeroing happen only once; after it, zi keeps counting down past 0 with
            // no effect.
            bool isFa = true;
            int pj;
            // Odd count: pj starts at the middle index, and an even zi also zeroes the middle. zi
            // then halves and counts steps outward before one symmetric pair, i and pj+1, is
            // zeroed. Example: count 7 with zi 3 becomes 1, then 0, and gives [0,1,0,3,0,5,6].
            if (count % 2 > 0)
            {
                pj = (count - 1) / 2;
                if (zi % 2 > 0)
                {
                    zi--;
                }
                else
                {
                    outArr[pj] = 0;
                }
                zi /= 2;

                for (int i = pj - 1; i > 0; i--)
                {
                    if (zi == 0 && isFa)
                    {
                        outArr[i] = 0;
                        outArr[pj + 1] = 0;
                        isFa = !isFa;
                    }
                    else
                    {
                        zi--;
                    }
                    pj++;
                }
            }
            else
            {
                // Even count: zj and yj are the two middle indices, each moved one step outward
                // when zi is odd. Example: count 6 with zi 0 zeroes indices 2 and 3, giving
                // [0,1,0,0,4,5]; zi 3 gives [0,0,2,3,0,5].
                int zj = count / 2 - 1;
                int yj = zj + 1;
                if (zi % 2 > 0)
                {
                    zi -= 1;
                    zj--;
                    yj++;
                }
                zi /= 2;

                for (int i = zj; i > 0; i--)
                {
                    if (zi == 0 && isFa)
                    {
                        outArr[i] = 0;
                        outArr[yj] = 0;
                        isFa = !isFa;
                    }
                    else
                    {
                        zi--;
                    }
                    yj++;

                }
            }

            return outArr;
        }

    }
}
