internal partial class Module1
{
    /// <summary>
    /// Maps a uint to a count by range checks alone. 0..9 gives 1, 10..99 gives 2, 100..999 gives
    /// 3, 1000..9999 gives 4, and every value above 9999 gives 5. Example: 4321 passes the first
    /// test, fails the second and reaches gnf, which returns 4.
    /// </summary>
    internal static byte glt(uint val)
    {
        byte c;
        // Splitting at 999 first sends small values to the three-way chain in gml, and larger
        // values need only one more comparison.
        if (val > 999u)
        {
            if (val > 9999u)
            {
                c = gne(val);
            }
            else
            {
                c = gnf(val);
            }
            return c;
        }
        return gml(val);
    }

    /// <summary>
    /// glu maps an int to a count from 6 to 10. Values above 999999999 give 10, and
    /// 100000000..999999999 give 9. 10000000..99999999 give 8 and 1000000..9999999 give 7. Anything
    /// at or below 999999, including zero and negatives, gives 6. Example: 12345678 fails the
    /// 99999999 test, so gmn sees it above 9999999 and returns 8.
    /// </summary>
    internal static byte glu(int val)
    {
        byte c;
        if (val > 99999999)
        {
            if (val > 999999999)
            {
                c = gni(val);
            }
            else
            {
                c = gnj(val);
            }
            return c;
        }
        return gmn(val);
    }

    /// <summary>
    /// glv is the int counterpart for 1..5. Above 9999 gives 5, 1000..9999 gives 4, 100..999 gives
    /// 3 and 10..99 gives 2. Everything at or below 9, zero and negatives included, gives 1.
    /// </summary>
    internal static byte glv(int val)
    {
        byte c;
        if (val > 999)
        {
            if (val > 9999)
            {
                c = gnm(val);
            }
            else
            {
                c = gnn(val);
            }
            return c;
        }
        return gmp(val);
    }

    /// <summary>
    /// glw covers counts 11 to 20 of the ulong range, each extra power of ten above 99999999999
    /// adding one. Anything at or below 99999999999, including 0, yields 11. Example: 10^15 exceeds
    /// the 15-nines threshold and misses the 18-nines one, and in gnr it clears 16 nines but not
    /// 17, so it gets 16.
    /// </summary>
    internal static byte glw(ulong val)
    {
        // The 15-nines threshold sends 16..20 to gmq and 11..15 to gmr.
        if (val > 999999999999999ul)
        {
            return gmq(val);
        }
        return gmr(val);
    }

    /// <summary>
    /// glx yields 1..10 and is exact for values below 10^10. Any larger ulong still yields 10,
    /// because the deepest branch of gms ends at gpi. Example: 250000 exceeds 99999, fails
    /// 99999999, and gnv's checks fall through to 6.
    /// </summary>
    internal static byte glx(ulong val)
    {
        if (val > 99999ul)
        {
            return gms(val);
        }
        return gmt(val);
    }

    /// <summary>
    /// gly is the long counterpart of glw and yields 11..19. Values at or below 99999999999,
    /// negatives included, yield 11.
    /// </summary>
    internal static byte gly(long val)
    {
        if (val > 999999999999999L)
        {
            return gmu(val);
        }
        return gmv(val);
    }

    /// <summary>
    /// glz is the long counterpart of glx and yields 1..10. Values at or below 9, negatives
    /// included, yield 1, and anything above 999999999 yields 10.
    /// </summary>
    internal static byte glz(long val)
    {
        if (val > 99999L)
        {
            return gmw(val);
        }
        return gmx(val);
    }

    /// <summary>
    /// Copies 4 bytes from the slot at c into the slot at _Obj. That equals one whole pointer slot
    /// only where pointers are 4 bytes wide.
    /// </summary>
    internal static unsafe void gmb(std.nw** _Obj, std.nw** c)
    {
        *(int*)_Obj = *(int*)c;
    }

    /// <summary>
    /// Returns its argument unchanged. gmd, gme, gmf, gmg, gmy, gmz, gxb, gxc and gxj are the same
    /// kind of pass-through.
    /// </summary>
    internal static unsafe std.nw** gmc(std.nw** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.agx* gmd(std.agx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.agz* gme(std.agz* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ahd* gmf(std.ahd* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ahe* gmg(std.ahe* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// gmi gives 10 above 999999999 and 9 otherwise. It has no lower bound, so even 0 gives 9.
    /// </summary>
    internal static byte gmi(uint val)
    {
        if (val > 999999999u)
        {
            return gna(val);
        }
        return gnb(val);
    }

    /// <summary>
    /// gmj gives 8 above 9999999 and 7 for 1000000..9999999. Every other value, 0 included, gives
    /// 6.
    /// </summary>
    internal static byte gmj(uint val)
    {
        byte c;
        if (val > 9999999u)
        {
            return gnc(val);
        }
        if (val > 999999u)
        {
            c = goj(val);
        }
        else
        {
            c = gok(val);
        }
        return c;
    }

    /// <summary>
    /// gmk gives 5 above 9999 and 4 for everything else, including 0.
    /// </summary>
    internal static byte gmk(uint val)
    {
        if (val > 9999u)
        {
            return gne(val);
        }
        return gnf(val);
    }

    /// <summary>
    /// gml handles the bottom three counts: above 99 gives 3, 10..99 gives 2 and 0..9 gives 1. glt
    /// reaches it only for values at or below 999.
    /// </summary>
    internal static byte gml(uint val)
    {
        byte c;
        if (val > 99u)
        {
            return gng(val);
        }
        if (val > 9u)
        {
            c = goo(val);
        }
        else
        {
            c = gop(val);
        }
        return c;
    }

    /// <summary>
    /// gmm and gmo are the int forms of gmi and gmk, with the same thresholds and results.
    /// </summary>
    internal static byte gmm(int val)
    {
        if (val > 999999999)
        {
            return gni(val);
        }
        return gnj(val);
    }

    /// <summary>
    /// gmn gives 8 above 9999999 and 7 for 1000000..9999999. Everything at or below 999999,
    /// negatives included, gives 6.
    /// </summary>
    internal static byte gmn(int val)
    {
        byte c;
        if (val > 9999999)
        {
            return gnk(val);
        }
        if (val > 999999)
        {
            c = got(val);
        }
        else
        {
            c = gou(val);
        }
        return c;
    }

    internal static byte gmo(int val)
    {
        if (val > 9999)
        {
            return gnm(val);
        }
        return gnn(val);
    }

    internal static byte gmp(int val)
    {
        byte c;
        if (val > 99)
        {
            return gno(val);
        }
        if (val > 9)
        {
            c = goy(val);
        }
        else
        {
            c = goz(val);
        }
        return c;
    }

    /// <summary>
    /// gmq holds the top ulong counts. Above 9999999999999999999 gives 20, which reaches up to the
    /// ulong maximum. From 10^18 up to that gives 19, and the rest drops into gnr for 16..18.
    /// </summary>
    internal static byte gmq(ulong val)
    {
        byte c;
        if (val > 999999999999999999ul)
        {
            if (val > 9999999999999999999ul)
            {
                c = gpa(val);
            }
            else
            {
                c = gpb(val);
            }
            return c;
        }
        return gnr(val);
    }

    /// <summary>
    /// gmr gives 15 above 14 nines and 14 between 13 and 14 nines. Anything lower is left to gnt,
    /// which yields 11..13.
    /// </summary>
    internal static byte gmr(ulong val)
    {
        byte c;
        if (val > 9999999999999ul)
        {
            if (val > 99999999999999ul)
            {
                c = gpe(val);
            }
            else
            {
                c = gpf(val);
            }
            return c;
        }
        return gnt(val);
    }

    /// <summary>
    /// gms gives 10 above 999999999 and 9 above 99999999. Lower values go to gnv, which yields
    /// 6..8.
    /// </summary>
    internal static byte gms(ulong val)
    {
        byte c;
        if (val > 99999999ul)
        {
            if (val > 999999999ul)
            {
                c = gpi(val);
            }
            else
            {
                c = gpj(val);
            }
            return c;
        }
        return gnv(val);
    }

    /// <summary>
    /// gmt gives 5 above 9999 and 4 for 1000..9999. Values at or below 999 go to gnx for 1..3.
    /// </summary>
    internal static byte gmt(ulong val)
    {
        byte c;
        if (val > 999ul)
        {
            if (val > 9999ul)
            {
                c = gpm(val);
            }
            else
            {
                c = gpn(val);
            }
            return c;
        }
        return gnx(val);
    }

    /// <summary>
    /// gmu handles long counts 16..19 in two paired tests. Above 17 nines it yields 19 past the
    /// 18-nines mark and 18 otherwise. Below that it yields 17 past the 16-nines mark and 16
    /// otherwise.
    /// </summary>
    internal static byte gmu(long val)
    {
        byte c;
        byte d;
        if (val > 99999999999999999L)
        {
            if (val > 999999999999999999L)
            {
                d = gpq(val);
            }
            else
            {
                d = gpr(val);
            }
            return d;
        }
        if (val > 9999999999999999L)
        {
            c = gps(val);
        }
        else
        {
            c = gpt(val);
        }
        return c;
    }

    /// <summary>
    /// gmv gives 15 and 14 around the 14-nines mark for values above 13 nines. Lower values fall to
    /// gob for 11..13.
    /// </summary>
    internal static byte gmv(long val)
    {
        byte c;
        if (val > 9999999999999L)
        {
            if (val > 99999999999999L)
            {
                c = gpu(val);
            }
            else
            {
                c = gpv(val);
            }
            return c;
        }
        return gob(val);
    }

    /// <summary>
    /// gmw gives 10 and 9 above 99999999. Lower values fall to god for 6..8.
    /// </summary>
    internal static byte gmw(long val)
    {
        byte c;
        if (val > 99999999L)
        {
            if (val > 999999999L)
            {
                c = gpy(val);
            }
            else
            {
                c = gpz(val);
            }
            return c;
        }
        return god(val);
    }

    /// <summary>
    /// gmx gives 5 and 4 above 999. Lower values fall to gof for 1..3.
    /// </summary>
    internal static byte gmx(long val)
    {
        byte c;
        if (val > 999L)
        {
            if (val > 9999L)
            {
                c = gqc(val);
            }
            else
            {
                c = gqd(val);
            }
            return c;
        }
        return gof(val);
    }

    internal static unsafe std.nw** gmy(std.nw** _Arg)
    {
        return _Arg;
    }

    internal static unsafe RtdTopicRecord** gmz(RtdTopicRecord** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Leaf: returns a fixed count and never reads val, so the caller's range checks alone decide
    /// when it applies. Changing any such constant changes every path that lands on it.
    /// </summary>
    internal static byte gna(uint val)
    {
        return 10;
    }

    internal static byte gnb(uint val)
    {
        return 9;
    }

    internal static byte gnc(uint val)
    {
        return 8;
    }

    /// <summary>
    /// gnd is a two-outcome step: 7 above 999999, otherwise 6. gnh, gnl, gnp, gnq, gns, gnu, gnw,
    /// gny, gnz, goa, goc, goe, gpd, gph, gpl, gpp, gpx, gqb and gqf have the same shape with their
    /// own thresholds.
    /// </summary>
    internal static byte gnd(uint val)
    {
        byte c;
        if (val > 999999u)
        {
            return goj(val);
        }
        else
        {
            c = gok(val);
        }
        return c;
    }

    internal static byte gne(uint val)
    {
        return 5;
    }

    internal static byte gnf(uint val)
    {
        return 4;
    }

    internal static byte gng(uint val)
    {
        return 3;
    }

    internal static byte gnh(uint val)
    {
        byte c;
        if (val > 9u)
        {
            return goo(val);
        }
        else
        {
            c = gop(val);
        }
        return c;
    }

    internal static byte gni(int val)
    {
        return 10;
    }

    internal static byte gnj(int val)
    {
        return 9;
    }

    internal static byte gnk(int val)
    {
        return 8;
    }

    internal static byte gnl(int val)
    {
        byte c;
        if (val > 999999)
        {
            return got(val);
        }
        else
        {
            c = gou(val);
        }
        return c;
    }

    internal static byte gnm(int val)
    {
        return 5;
    }

    internal static byte gnn(int val)
    {
        return 4;
    }

    internal static byte gno(int val)
    {
        return 3;
    }

    internal static byte gnp(int val)
    {
        byte c;
        if (val > 9)
        {
            return goy(val);
        }
        else
        {
            c = goz(val);
        }
        return c;
    }

    internal static byte gnq(ulong val)
    {
        byte c;
        if (val > 9999999999999999999ul)
        {
            return gpa(val);
        }
        else
        {
            c = gpb(val);
        }
        return c;
    }

    /// <summary>
    /// gnr gives 18 above 17 nines, 17 above 16 nines and 16 for everything lower.
    /// </summary>
    internal static byte gnr(ulong val)
    {
        byte c;
        if (val > 99999999999999999ul)
        {
            return gpc(val);
        }
        if (val > 9999999999999999ul)
        {
            c = gqr(val);
        }
        else
        {
            c = gqs(val);
        }
        return c;
    }

    internal static byte gns(ulong val)
    {
        byte c;
        if (val > 99999999999999ul)
        {
            return gpe(val);
        }
        else
        {
            c = gpf(val);
        }
        return c;
    }

    /// <summary>
    /// gnt gives 13 above 12 nines, 12 above 11 nines and 11 for everything lower, including 0.
    /// </summary>
    internal static byte gnt(ulong val)
    {
        byte c;
        if (val > 999999999999ul)
        {
            return gpg(val);
        }
        if (val > 99999999999ul)
        {
            c = gqw(val);
        }
        else
        {
            c = gqx(val);
        }
        return c;
    }

    internal static byte gnu(ulong val)
    {
        byte c;
        if (val > 999999999ul)
        {
            return gpi(val);
        }
        else
        {
            c = gpj(val);
        }
        return c;
    }

    /// <summary>
    /// gnv gives 8 above 9999999, 7 above 999999, and 6 for everything else.
    /// </summary>
    internal static byte gnv(ulong val)
    {
        byte c;
        if (val > 9999999ul)
        {
            return gpk(val);
        }
        if (val > 999999ul)
        {
            c = grb(val);
        }
        else
        {
            c = grc(val);
        }
        return c;
    }

    internal static byte gnw(ulong val)
    {
        byte c;
        if (val > 9999ul)
        {
            return gpm(val);
        }
        else
        {
            c = gpn(val);
        }
        return c;
    }

    internal static byte gnx(ulong val)
    {
        byte c;
        if (val > 99ul)
        {
            return gpo(val);
        }
        if (val > 9ul)
        {
            c = grg(val);
        }
        else
        {
            c = grh(val);
        }
        return c;
    }

    internal static byte gny(long val)
    {
        byte c;
        if (val > 999999999999999999L)
        {
            return gpq(val);
        }
        else
        {
            c = gpr(val);
        }
        return c;
    }

    internal static byte gnz(long val)
    {
        byte c;
        if (val > 9999999999999999L)
        {
            return gps(val);
        }
        else
        {
            c = gpt(val);
        }
        return c;
    }

    internal static byte goa(long val)
    {
        byte c;
        if (val > 99999999999999L)
        {
            return gpu(val);
        }
        else
        {
            c = gpv(val);
        }
        return c;
    }

    /// <summary>
    /// gob is the long form of gnt. It yields 13, 12 or 11 with the same thresholds, and negatives
    /// give 11.
    /// </summary>
    internal static byte gob(long val)
    {
        byte c;
        if (val > 999999999999L)
        {
            return gpw(val);
        }
        if (val > 99999999999L)
        {
            c = grp(val);
        }
        else
        {
            c = grq(val);
        }
        return c;
    }

    internal static byte goc(long val)
    {
        byte c;
        if (val > 999999999L)
        {
            return gpy(val);
        }
        else
        {
            c = gpz(val);
        }
        return c;
    }

    internal static byte god(long val)
    {
        byte c;
        if (val > 9999999L)
        {
            return gqa(val);
        }
        if (val > 999999L)
        {
            c = gru(val);
        }
        else
        {
            c = grv(val);
        }
        return c;
    }

    internal static byte goe(long val)
    {
        byte c;
        if (val > 9999L)
        {
            return gqc(val);
        }
        else
        {
            c = gqd(val);
        }
        return c;
    }

    /// <summary>
    /// gof gives 3 above 99, 2 for 10..99, and 1 for anything at or below 9, negatives included.
    /// </summary>
    internal static byte gof(long val)
    {
        byte c;
        if (val > 99L)
        {
            return gqe(val);
        }
        if (val > 9L)
        {
            c = grz(val);
        }
        else
        {
            c = gsa(val);
        }
        return c;
    }

    /// <summary>
    /// These are more fixed-count leaves: each ignores val and returns its constant.
    /// </summary>
    internal static byte gog(uint val)
    {
        return 11;
    }

    internal static byte goh(uint val)
    {
        return 10;
    }

    internal static byte goi(uint val)
    {
        return 9;
    }

    internal static byte goj(uint val)
    {
        return 7;
    }

    internal static byte gok(uint val)
    {
        return 6;
    }

    internal static byte gol(uint val)
    {
        return 6;
    }

    internal static byte gom(uint val)
    {
        return 5;
    }

    internal static byte gon(uint val)
    {
        return 4;
    }

    internal static byte goo(uint val)
    {
        return 2;
    }

    internal static byte gop(uint val)
    {
        return 1;
    }

    internal static byte goq(int val)
    {
        return 11;
    }

    internal static byte gor(int val)
    {
        return 10;
    }

    internal static byte gos(int val)
    {
        return 9;
    }

    internal static byte got(int val)
    {
        return 7;
    }

    internal static byte gou(int val)
    {
        return 6;
    }

    internal static byte gov(int val)
    {
        return 6;
    }

    internal static byte gow(int val)
    {
        return 5;
    }

    internal static byte gox(int val)
    {
        return 4;
    }

    internal static byte goy(int val)
    {
        return 2;
    }

    internal static byte goz(int val)
    {
        return 1;
    }

    internal static byte gpa(ulong val)
    {
        return 20;
    }

    internal static byte gpb(ulong val)
    {
        return 19;
    }

    internal static byte gpc(ulong val)
    {
        return 18;
    }

    /// <summary>
    /// gpd gives 17 above 16 nines and 16 otherwise, the same pair gnr reaches through gqr and gqs.
    /// </summary>
    internal static byte gpd(ulong val)
    {
        if (val > 9999999999999999ul)
        {
            return gqr(val);
        }
        return gqs(val);
    }

    internal static byte gpe(ulong val)
    {
        return 15;
    }

    internal static byte gpf(ulong val)
    {
        return 14;
    }

    internal static byte gpg(ulong val)
    {
        return 13;
    }

    internal static byte gph(ulong val)
    {
        byte c;
        if (val > 99999999999ul)
        {
            return gqw(val);
        }
        else
        {
            c = gqx(val);
        }
        return c;
    }

    internal static byte gpi(ulong val)
    {
        return 10;
    }

    internal static byte gpj(ulong val)
    {
        return 9;
    }

    internal static byte gpk(ulong val)
    {
        return 8;
    }

    internal static byte gpl(ulong val)
    {
        byte c;
        if (val > 999999ul)
        {
            return grb(val);
        }
        else
        {
            c = grc(val);
        }
        return c;
    }

    internal static byte gpm(ulong val)
    {
        return 5;
    }

    internal static byte gpn(ulong val)
    {
        return 4;
    }

    internal static byte gpo(ulong val)
    {
        return 3;
    }

    internal static byte gpp(ulong val)
    {
        byte c;
        if (val > 9ul)
        {
            return grg(val);
        }
        else
        {
            c = grh(val);
        }
        return c;
    }

    internal static byte gpq(long val)
    {
        return 19;
    }

    internal static byte gpr(long val)
    {
        return 18;
    }

    internal static byte gps(long val)
    {
        return 17;
    }

    internal static byte gpt(long val)
    {
        return 16;
    }

    internal static byte gpu(long val)
    {
        return 15;
    }

    internal static byte gpv(long val)
    {
        return 14;
    }

    internal static byte gpw(long val)
    {
        return 13;
    }

    internal static byte gpx(long val)
    {
        byte c;
        if (val > 99999999999L)
        {
            return grp(val);
        }
        else
        {
            c = grq(val);
        }
        return c;
    }

    internal static byte gpy(long val)
    {
        return 10;
    }

    internal static byte gpz(long val)
    {
        return 9;
    }

    internal static byte gqa(long val)
    {
        return 8;
    }

    internal static byte gqb(long val)
    {
        byte c;
        if (val > 999999L)
        {
            return gru(val);
        }
        else
        {
            c = grv(val);
        }
        return c;
    }

    internal static byte gqc(long val)
    {
        return 5;
    }

    internal static byte gqd(long val)
    {
        return 4;
    }

    internal static byte gqe(long val)
    {
        return 3;
    }

    internal static byte gqf(long val)
    {
        byte c;
        if (val > 9L)
        {
            return grz(val);
        }
        else
        {
            c = gsa(val);
        }
        return c;
    }

    internal static byte gqg(uint val)
    {
        return 8;
    }

    internal static byte gqh(uint val)
    {
        return 7;
    }

    internal static byte gqi(uint val)
    {
        return 3;
    }

    internal static byte gqj(uint val)
    {
        return 2;
    }

    internal static byte gqk(int val)
    {
        return 8;
    }

    internal static byte gql(int val)
    {
        return 7;
    }

    internal static byte gqm(int val)
    {
        return 3;
    }

    internal static byte gqn(int val)
    {
        return 2;
    }

    internal static byte gqo(ulong val)
    {
        return 21;
    }

    internal static byte gqp(ulong val)
    {
        return 20;
    }

    internal static byte gqq(ulong val)
    {
        return 19;
    }

    internal static byte gqr(ulong val)
    {
        return 17;
    }

    internal static byte gqs(ulong val)
    {
        return 16;
    }

    internal static byte gqt(ulong val)
    {
        return 16;
    }

    internal static byte gqu(ulong val)
    {
        return 15;
    }

    internal static byte gqv(ulong val)
    {
        return 14;
    }

    internal static byte gqw(ulong val)
    {
        return 12;
    }

    internal static byte gqx(ulong val)
    {
        return 11;
    }

    internal static byte gqy(ulong val)
    {
        return 11;
    }

    internal static byte gqz(ulong val)
    {
        return 10;
    }

    internal static byte gra(ulong val)
    {
        return 9;
    }

    internal static byte grb(ulong val)
    {
        return 7;
    }

    internal static byte grc(ulong val)
    {
        return 6;
    }

    internal static byte grd(ulong val)
    {
        return 6;
    }

    internal static byte gre(ulong val)
    {
        return 5;
    }

    internal static byte grf(ulong val)
    {
        return 4;
    }

    internal static byte grg(ulong val)
    {
        return 2;
    }

    internal static byte grh(ulong val)
    {
        return 1;
    }

    internal static byte gri(long val)
    {
        return 20;
    }

    internal static byte grj(long val)
    {
        return 19;
    }

    internal static byte grk(long val)
    {
        return 18;
    }

    internal static byte grl(long val)
    {
        return 17;
    }

    internal static byte grm(long val)
    {
        return 16;
    }

    internal static byte grn(long val)
    {
        return 15;
    }

    internal static byte gro(long val)
    {
        return 14;
    }

    internal static byte grp(long val)
    {
        return 12;
    }

    internal static byte grq(long val)
    {
        return 11;
    }

    internal static byte grr(long val)
    {
        return 11;
    }

    internal static byte grs(long val)
    {
        return 10;
    }

    internal static byte grt(long val)
    {
        return 9;
    }

    internal static byte gru(long val)
    {
        return 7;
    }

    internal static byte grv(long val)
    {
        return 6;
    }

    internal static byte grw(long val)
    {
        return 6;
    }

    internal static byte grx(long val)
    {
        return 5;
    }

    internal static byte gry(long val)
    {
        return 4;
    }

    internal static byte grz(long val)
    {
        return 2;
    }

    internal static byte gsa(long val)
    {
        return 1;
    }

    internal static byte gsb(ulong val)
    {
        return 18;
    }

    internal static byte gsc(ulong val)
    {
        return 17;
    }

    internal static byte gsd(ulong val)
    {
        return 13;
    }

    internal static byte gse(ulong val)
    {
        return 12;
    }

    internal static byte gsf(ulong val)
    {
        return 8;
    }

    internal static byte gsg(ulong val)
    {
        return 7;
    }

    internal static byte gsh(ulong val)
    {
        return 3;
    }

    internal static byte gsi(ulong val)
    {
        return 2;
    }

    internal static byte gsj(long val)
    {
        return 13;
    }

    internal static byte gsk(long val)
    {
        return 12;
    }

    internal static byte gsl(long val)
    {
        return 8;
    }

    internal static byte gsm(long val)
    {
        return 7;
    }

    internal static byte gsn(long val)
    {
        return 3;
    }

    internal static byte gso(long val)
    {
        return 2;
    }

    /// <summary>
    /// Placement form: the object goes into storage the caller already owns, so nothing is
    /// allocated and _Where comes back as is.
    /// </summary>
    internal static unsafe void* @new(uint __unnamed000, void* _Where, am.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    /// <summary>
    /// Matching placement delete. There is nothing to release, since the paired new took no memory.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, am.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* @new(uint __unnamed000, void* _Where, al.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, al.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Stores A_0 in c's first field, ignores A_1 and returns c so it can stand in for a
    /// constructor. gtl and gtq do the same with their own types.
    /// </summary>
    internal static unsafe std.lq* gtk(std.lq* c, std.gv** A_0, std._Container_base0* A_1)
    {
        *(std.gv***)c = A_0;
        return c;
    }

    internal static unsafe std.mm* gtl(std.mm* c, std.ot* A_0, std.ou* A_1)
    {
        *(std.ot**)c = A_0;
        return c;
    }

    /// <summary>
    /// Empty body: c is left exactly as it was. gtn, gto, gtp and gwo are likewise empty.
    /// </summary>
    internal static unsafe void gtm(std.ox* c)
    {
    }

    internal static unsafe void gtn(std.oy* c)
    {
    }

    internal static unsafe void gto(std.pb* c)
    {
    }

    internal static unsafe void gtp(std.pc* c)
    {
    }

    /// <summary>
    /// Ignores A_0 and returns c, so nothing is copied into c. fey, ffo, ehy and gtt behave the
    /// same way.
    /// </summary>
    internal static unsafe std.px* fcy(std.px* c, std.px* A_0)
    {
        return c;
    }

    internal static unsafe std.pg* gtq(std.pg* c, std.rs* A_0, std.ps* A_1)
    {
        *(std.rs**)c = A_0;
        return c;
    }

    /// <summary>
    /// Destroy, then free on request. efz tears c down first, and only then does bit 0 of A_0
    /// decide whether the 12-byte block is also deleted. With A_0 = 0, storage owned elsewhere
    /// stays allocated. With A_0 = 1 it is released, and the returned c must not be used
    /// afterwards.
    /// </summary>
    internal static unsafe void* gtr(std.lo* c, uint A_0)
    {
        Module1.efz(c);
        // Only bit 0 is tested; other bits of A_0 have no effect.
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)12);
        }
        return c;
    }

    internal static unsafe std.qr* fey(std.qr* c, std.qr* A_0)
    {
        return c;
    }

    internal static unsafe std.rk* ffo(std.rk* c, std.rk* A_0)
    {
        return c;
    }

    internal static unsafe std.rm* ehy(std.rm* c, std.rm* A_0)
    {
        return c;
    }

    /// <summary>
    /// Follows the same flag rule as gtr with a 4-byte size. cja(0) runs first, then cjb receives
    /// the stored 4-byte value. The field is zeroed before any delete, so the proxy no longer holds
    /// that value.
    /// </summary>
    internal static unsafe void* gts(SF.MemBlock.TRefCountedProxy* c, uint A_0)
    {
        Module1.cja(0);
        Module1.cjb(*(int*)c);
        *(int*)c = 0;
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)4);
        }
        return c;
    }

    internal static unsafe std.rc* gtt(std.rc* c, std.rc* A_0)
    {
        return c;
    }

    /// <summary>
    /// csd tears the variant down before the optional 16-byte delete; hif uses the same csd to
    /// clear a variant.
    /// </summary>
    internal static unsafe void* gtw(SfVariant* c, uint A_0)
    {
        Module1.csd(c);
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)16);
        }
        return c;
    }

    /// <summary>
    /// Forwards c, read as std.aer*, to fgb. gue does the same with std.aiq* and fxg.
    /// </summary>
    internal static unsafe void gtx(std.afx* c)
    {
        Module1.fgb((std.aer*)c);
    }

    internal static unsafe void gue(std.aja* c)
    {
        Module1.fxg((std.aiq*)c);
    }

    internal static unsafe void* @new(uint __unnamed000, void* _Where, ag.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ag.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Builds a pointer-plus-length view over a zero-terminated buffer, with the pointer at offset
    /// 0 and the length at offset 4. The length counts bytes before the first zero byte, so "abc"
    /// gives 3. A null ptr gives length 0 without reading any memory. Only the pointer is stored,
    /// so the buffer must outlive the view.
    /// </summary>
    internal static unsafe void cob(SfWeakString* c, sbyte* ptr)
    {
        *(sbyte**)c = ptr;
        sbyte* num = ptr;
        uint num2;
        if (ptr != null)
        {
            // The loop leaves num on the terminator, so the byte distance from ptr is the length.
            for (num = ptr; *num != 0; num += 1)
            {
            }
            num2 = (uint)((nint)num - (nint)ptr);
        }
        else
        {
            num2 = 0;
        }
        *(uint*)((nint)c + 4) = num2;
    }

    /// <summary>
    /// Calls cog when doTrimLeft is set and coh when doTrimRight is set, in that order. Either call
    /// can be skipped on its own.
    /// </summary>
    internal static unsafe void coi(SfWeakString* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool doTrimLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool doTrimRight)
    {
        if (doTrimLeft)
        {
            Module1.cog(c);
        }
        if (doTrimRight)
        {
            Module1.coh(c);
        }
    }

    /// <summary>
    /// Captures the span the reader c moves across during cpb(c, ch). The start comes from the
    /// pointer at offset 4, read before cpb runs. If cpb returns false, the function returns false
    /// and outStr is untouched. On success, outStr's length is the new position minus the start.
    /// Example: start 100, position after cpb 107, gives 7 bytes beginning at 100.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool guf(SfStringReader* c, SfWeakString* outStr, sbyte ch, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool trimLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool trimRight)
    {
        sbyte* num = *(sbyte**)((nint)c + 4);
        if (!Module1.cpb(c, ch))
        {
            return false;
        }
        // The end is read after cpb, so the length depends on where cpb left the pointer.
        uint num2 = (uint)((nint)(*(sbyte**)((nint)c + 4)) - (nint)num);
        *(sbyte**)outStr = num;
        *(uint*)((nint)outStr + 4) = num2;
        if (trimLeft)
        {
            Module1.cog(outStr);
        }
        if (trimRight)
        {
            Module1.coh(outStr);
        }
        // cou runs only after outStr is recorded, so any position change it makes is not part of
        // the span.
        Module1.cou(c);
        return true;
    }

    /// <summary>
    /// Tries guf with character code 10 (line feed) and no trimming, and falls back to guh if that
    /// fails. It returns false only when both fail. Trimming happens afterwards here, so it applies
    /// the same way whichever path filled outStr.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gug(SfStringReader* c, SfWeakString* outStr, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool trimLeft, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool trimRight)
    {
        if (!Module1.guf(c, outStr, 10, false, false) && !Module1.guh(c, outStr, false, false))
        {
            return false;
        }
        if (trimLeft)
        {
            Module1.cog(outStr);
        }
        if (trimRight)
        {
            Module1.coh(outStr);
        }
        return true;
    }

    /// <summary>
    /// Tests the one-byte type tag at offset 9 of the variant against 6. guj, guk and gvs through
    /// gvw read the same byte and compare it with their own codes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gui(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 6 ? true : false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool guj(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 12 ? true : false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool guk(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 13 ? true : false;
    }

    /// <summary>
    /// Same destroy-then-maybe-free pattern as gtr: gur releases the stored handle, then an 8-byte
    /// delete follows if bit 0 is set.
    /// </summary>
    internal static unsafe void* guo(CallbackProxy* c, uint A_0)
    {
        Module1.gur((bbc*)c);
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)8);
        }
        return c;
    }

    /// <summary>
    /// hcs tears down the lock, and a 32-byte delete follows only when bit 0 of A_0 is set.
    /// </summary>
    internal static unsafe void* gup(SfLock* c, uint A_0)
    {
        Module1.hcs(c);
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)32);
        }
        return c;
    }

    /// <summary>
    /// Releases the handle as guo does but never frees the proxy's own memory.
    /// </summary>
    internal static unsafe void guq(CallbackProxy* c)
    {
        Module1.gur((bbc*)c);
    }

    /// <summary>
    /// Undoes gus by turning the stored 4-byte value back into a GCHandle and freeing it, after
    /// which the delegate can be collected. The field is zeroed afterwards. A second call would
    /// therefore convert zero, which GCHandle rejects with InvalidOperationException, so each gus
    /// needs exactly one matching gur.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    [System.Security.SecurityCritical()]
    internal static unsafe void gur(bbc* c)
    {
        System.IntPtr value = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)value;

        gcHandle.Free();
        *(int*)c = 0;
    }

    /// <summary>
    /// Allocates a normal GCHandle for t, which keeps the delegate alive for as long as the handle
    /// exists, and writes the handle into c's first slot. gur must free it later or the delegate
    /// stays reachable indefinitely.
    /// </summary>
    internal static unsafe bbc* gus(bbc* c, CallbackDelegate t)
    {
        System.IntPtr value = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *(void**)c = value.ToPointer();
        return c;
    }

    /// <summary>
    /// Looks for the byte *_Ch in the first _Count bytes from _First and returns a pointer to the
    /// first match, or null. Example: "abc" with count 3 and 'c' returns _First + 2. With count 2
    /// it checks 'a' and 'b', then returns null. A count of 0 returns null without reading either
    /// pointer.
    /// </summary>
    internal static unsafe sbyte* guw(sbyte* _First, uint _Count, sbyte* _Ch)
    {
        sbyte* num = _First;
        uint num2 = _Count;
        sbyte* result = null;
        if (_Count != 0)
        {
            sbyte b = *_Ch;
            while (*num != b)
            {
                // num2 counts the unchecked bytes including the current one, so reaching 1 without
                // a match means the last allowed byte has just been tested.
                if (num2 == 1)
                {
                    return null;
                }
                num2--;
                num += 1;
            }
            result = num;
        }
        return result;
    }

    internal static unsafe void* gux(CallbackProxy* src)
    {
        return src;
    }

    internal static unsafe void* @new(uint __unnamed000, void* _Where, ah.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ah.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// _mkgmtime64 reads _Tm as UTC and returns seconds since the Unix epoch, or -1 when the fields
    /// cannot be converted.
    /// </summary>
    internal static unsafe long guz(tm* _Tm)
    {
        return _mkgmtime64(_Tm);
    }

    /// <summary>
    /// _gmtime64_s fills _Tm from *_Time and returns zero on success or an error code on failure.
    /// </summary>
    internal static unsafe int gva(tm* _Tm, long* _Time)
    {
        return _gmtime64_s(_Tm, _Time);
    }

    /// <summary>
    /// Stores the 64-bit seconds value in the first 8 bytes of SfTime. A failed conversion stores
    /// -1 as well.
    /// </summary>
    internal static unsafe void gvj(SfTime* c, tm* t)
    {
        *(long*)c = _mkgmtime64(t);
    }

    /// <summary>
    /// gvk fills the date from year, month and day; returning c lets the call act as a constructor.
    /// </summary>
    internal static unsafe SfDate* ckb(SfDate* c, int year, int month, int day)
    {
        gvk(c, year, month, day);
        return c;
    }

    /// <summary>
    /// Stores whole days since the Unix epoch in the first 4 bytes.
    /// </summary>
    internal static unsafe void gvo(SfDate* c, tm* t)
    {
        int num;
        long num2 = _mkgmtime64(t);
        // Only non-negative seconds are divided. A time before the epoch and the -1 failure value
        // both land in the else branch.
        if (num2 >= 0)
        {
            // Integer division truncates, so 86399 seconds gives day 0 and 90000 gives day 1.
            num = (int)(num2 / 86400);
        }
        else
        {
            num = -1;
        }
        *(int*)c = num;
    }

    /// <summary>
    /// Copies the three 4-byte fields at offsets 0, 4 and 8 from other. The reader overload of dmm
    /// does the same.
    /// </summary>
    internal static unsafe void cok(SfStringReader* c, SfStringReader* other)
    {
        *(int*)c = *(int*)other;
        *(int*)((nint)c + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)c + 8) = *(int*)((nint)other + 8);
    }

    /// <summary>
    /// Returns a fixed type id and reads no state. The same holds for gvq, gvr and gxk through gxo.
    /// </summary>
    internal static ESfTypeID gvp()
    {
        return ESfTypeID.SF_Date;
    }

    internal static ESfTypeID gvq()
    {
        return ESfTypeID.SF_Float;
    }

    internal static ESfTypeID gvr()
    {
        return ESfTypeID.SF_String;
    }

    /// <summary>
    /// A null pOther clears c through csd; otherwise csc copies from pOther.
    /// </summary>
    internal static unsafe void hif(SfVariant* c, SfVariant* pOther)
    {
        if (pOther == null)
        {
            Module1.csd(c);
        }
        else
        {
            Module1.csc(c, pOther);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gvs(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 2 ? true : false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gvt(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 3 ? true : false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gvu(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 4 ? true : false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gvv(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 8 ? true : false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool gvw(SfVariant* c)
    {
        return *(byte*)((nint)c + 9) == 9 ? true : false;
    }

    /// <summary>
    /// Reads the 4-byte field at offset 28, which gwh clears.
    /// </summary>
    internal static unsafe int gwg(RtdObject.Writer* c)
    {
        return *(int*)((nint)c + 28);
    }

    /// <summary>
    /// Resets the writer by zeroing three things: the field at offset 16, the location hks returns
    /// for c viewed as std.pc*, and the field at offset 28.
    /// </summary>
    internal static unsafe void gwh(RtdObject.Writer* c)
    {
        *(int*)((nint)c + 16) = 0;
        *Module1.hks((std.pc*)c) = 0;
        *(int*)((nint)c + 28) = 0;
    }

    /// <summary>
    /// Takes the length from offset 16 of s and the data pointer from ehk, then hands both to the
    /// three-argument dmd. dmf with a std.gw* follows the identical path.
    /// </summary>
    internal static unsafe RtdObject.Writer* dmd(RtdObject.Writer* c, std.gw* s)
    {
        uint arg = *(uint*)((nint)s + 16);
        char* data = Module1.ehk((std.pb*)s);
        return Module1.dmd(c, data, arg);
    }

    internal static unsafe RtdObject.Writer* dmf(RtdObject.Writer* c, std.gw* val)
    {
        uint arg = *(uint*)((nint)val + 16);
        char* data = Module1.ehk((std.pb*)val);
        return Module1.dmd(c, data, arg);
    }

    /// <summary>
    /// Turns the flag into one character code, 48 ('0') for false and 49 ('1') for true, and passes
    /// it to dme.
    /// </summary>
    internal static unsafe RtdObject.Writer* dmf(RtdObject.Writer* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool val)
    {
        sbyte arg;
        if (!val)
        {
            arg = 48;
        }
        else
        {
            arg = 49;
        }
        return Module1.dme(c, arg);
    }

    /// <summary>
    /// ehw supplies the start, which is stored at offsets 0 and 4. A null start leaves offset 8 at
    /// zero and returns. Otherwise the end is the start plus the length at offset 16 of s.
    /// </summary>
    internal static unsafe void dmm(RtdObject.Reader* c, std.gv* s)
    {
        sbyte* num = Module1.ehw((std.pc*)s);
        *(sbyte**)((nint)c + 4) = num;
        *(sbyte**)c = num;
        if (num == null)
        {
            *(int*)((nint)c + 8) = 0;
            return;
        }
        sbyte* ptr = num + *(int*)((nint)s + 16);
        *(sbyte**)((nint)c + 8) = ptr;
        // If the byte at the computed end is zero, offset 8 is cleared as well. For a 5-byte
        // string with its terminator at index 5, offset 8 therefore ends up 0.
        if (*ptr == 0)
        {
            *(int*)((nint)c + 8) = 0;
        }
    }

    internal static unsafe void dmm(RtdObject.Reader* c, RtdObject.Reader* other)
    {
        *(int*)c = *(int*)other;
        *(int*)((nint)c + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)c + 8) = *(int*)((nint)other + 8);
    }

    /// <summary>
    /// Tears down the server facet through hge, with an optional 12-byte delete when bit 0 of A_0
    /// is set. gwl does the same for the client facet via hea with 8 bytes.
    /// </summary>
    internal static unsafe void* gwk(RtdServerFacet* c, uint A_0)
    {
        Module1.hge(c);
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)12);
        }
        return c;
    }

    internal static unsafe void* gwl(RtdClientFacet* c, uint A_0)
    {
        Module1.hea(c);
        if ((A_0 & 1) != 0)
        {
            Module1.delete(c, (uint)8);
        }
        return c;
    }

    internal static unsafe void gwo(std.gw* c, std.gw* _Right)
    {
    }

    internal static unsafe std.rk* gxb(std.rk* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.pb* gxc(std.pb* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Copies 4 bytes from *c into *_Obj; this is the char** counterpart of gmb.
    /// </summary>
    internal static unsafe void gxd(char** _Obj, char** c)
    {
        *(int*)_Obj = *(int*)c;
    }

    internal static unsafe char** gxj(char** _Arg)
    {
        return _Arg;
    }

    internal static ESfTypeID gxk()
    {
        return ESfTypeID.SF_String;
    }

    internal static ESfTypeID gxl()
    {
        return ESfTypeID.SF_Date;
    }

    internal static ESfTypeID gxm()
    {
        return ESfTypeID.SF_Float;
    }

    internal static ESfTypeID gxn()
    {
        return ESfTypeID.SF_Int;
    }

    internal static ESfTypeID gxo()
    {
        return ESfTypeID.SF_Int;
    }

    /// <summary>
    /// Exception filter. The first field of pExPtrs points to the exception record, whose first 4
    /// bytes hold the exception code. A code that differs from the one compared here returns 0, so
    /// the search moves on to other handlers. On a match, the record and the context pointer are
    /// saved in the runtime's current-exception slots, and terminate is called. terminate does not
    /// return normally.
    /// </summary>
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical()]
    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Assert, UnmanagedCode = true)]
    internal static unsafe int gxp(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* num = *(EHExceptionRecord**)pExPtrs;
        if (*(int*)num != -529697949)
        {
            return 0;
        }
        *(EHExceptionRecord**)__current_exception() = num;
        // The context pointer is the second field of _EXCEPTION_POINTERS, at offset 4 with 4-byte
        // pointers.
        int value = *(int*)((nint)pExPtrs + 4);
        *(int*)__current_exception_context() = value;
        terminate();
        return 0;
    }
}
