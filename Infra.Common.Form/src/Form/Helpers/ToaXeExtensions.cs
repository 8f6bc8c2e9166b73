/*
 * Maps a coach-type string to one of 22 coach categories. The string is parsed case-insensitively
 * into CoachType and then tested against the static CoachType arrays in a fixed order, and the
 * first array that contains it picks the category. The arrays hold only their fixed contents and
 * are read by GetCoachCategory. When a type appears in more than one array, the order of the
 * checks in that method decides which category wins, not the order of the declarations.
 */
using System;
using System.Linq;
namespace Infra.Common.Form.Helpers
{
    public static class ToaXeExtensions
    {
        /// <summary>
        /// Holds 22 distinct values, 0 to 21 in declaration order, starting with ChairSoftCode at
        /// 0. Every member after Bed6BDCode is an alias that reuses one of these values, two
        /// aliases per value, so NgoiMem115, AB4 and ChairSoftCode compare equal. Because several
        /// names share a value, ToString or Enum.GetName on a category may return any of those
        /// names, so callers should compare values rather than name text.
        /// </summary>
        public enum CoachCategory
        {
            //Ngồi Mềm
            ChairSoftCode,
            ChairSoftCode56,
            ChairSoftA2TCode,
            ChairSoftA2T108Code,
            ChairSoftA2T80LCode,
            ChairSoftA2T84LCode,
            ChairSoftA2THLCode,
            ChairSoftA2TTLCode,
            ChairSoftA44LCode,
            ChairSoftCDCode,
            //Ngồi Cứng
            ChairHardCode,
            ChairHardBr104Code,
            ChairHardBr124Code,
            ChairHardC70Code,
            ChairHardNCKCCode,
            //Giường Nằm
            Bed4Code,
            Bed20Code,
            Bed22LCode,
            Bed22LGCode,
            Bed24L2VCode,
            Bed6Code,
            Bed6BDCode,
            /// <summary>
            /// The aliases add no new numbers and are defined by name. Inserting a primary member
            /// above this point shifts the numbers of the members after it, and the aliases move
            /// with them.
            /// </summary>
            NgoiMem115 = ChairSoftCode, AB4 = ChairSoftCode,
            NgoiMem56 = ChairSoftCode56, C4 = ChairSoftCode56,
            NgoiMemA2T120 = ChairSoftA2TCode, AB6 = ChairSoftA2TCode,
            NgoiMemA2T108 = ChairSoftA2T108Code, C6 = ChairSoftA2T108Code,
            NgoiMemA2T80L = ChairSoftA2T80LCode, C8 = ChairSoftA2T80LCode,
            NgoiMemA2T84L = ChairSoftA2T84LCode, I = ChairSoftA2T84LCode,
            NgoiMemA2THaiLong = ChairSoftA2THLCode, AB8 = ChairSoftA2THLCode,
            NgoiMemA2TThienTrai = ChairSoftA2TTLCode, T = ChairSoftA2TTLCode,
            NgoiMemA44L = ChairSoftA44LCode, C = ChairSoftA44LCode,
            NgoiMemCD70 = ChairSoftCDCode, S8 = ChairSoftCDCode,
            NgoiCung = ChairHardCode, M7 = ChairHardCode,
            BussinessRow104 = ChairHardBr104Code, M6 = ChairHardBr104Code,
            BussinessRow124 = ChairHardBr124Code, ND2 = ChairHardBr124Code,
            NgoiMem70 = ChairHardC70Code, NS4 = ChairHardC70Code,
            NgoiMemNCKC = ChairHardNCKCCode, NM7 = ChairHardNCKCCode,
            NamKhoang4 = Bed4Code, NM5 = Bed4Code,
            NamKhoang4A20 = Bed20Code, NM3 = Bed20Code,
            NamKhoang4A22L = Bed22LCode, HL6 = Bed22LCode,
            NamKhoang4A22LG = Bed22LGCode, NL = Bed22LGCode,
            NamKhoang4A24L2V = Bed24L2VCode, NK = Bed24L2VCode,
            NamKhoang6 = Bed6Code, XC = Bed6Code,
            NamKhoang6BD = Bed6BDCode, E = Bed6BDCode,
        }

        //Ngồi Mềm
        public static readonly CoachType[] ChairSoftCodes = new CoachType[]
      {
        CoachType.A48, CoachType.A48L, CoachType.A52, CoachType.A52L, CoachType.A62L,
        CoachType.A64, CoachType.A64L, CoachType.A64LKM, CoachType.A64LVIP, CoachType.A64LV,
        CoachType.GP, CoachType.KC, CoachType.NCKC, CoachType.OTHER, CoachType.KC80, CoachType.A64LVc,
        CoachType.A48LV
      };

        /// <summary>
        /// Each array here feeds exactly one category in GetCoachCategory. A CoachType listed in
        /// none of the arrays falls through to ChairSoftCode.
        /// </summary>
        public static readonly CoachType[] ChairSoft56Codes = new CoachType[]
        {
        CoachType.A56L, CoachType.A56LV
        };

        public static readonly CoachType[] ChairSoftA2TCodes = new CoachType[]
        {
        CoachType.A2T, CoachType.A2TL
        };
        public static readonly CoachType[] ChairSoftA2T108Codes = new CoachType[]
        {
            CoachType.A2T_108, CoachType.A2TL_108
        };
        public static readonly CoachType[] ChairSoftA2T80LCodes = new CoachType[]
        {
        CoachType.A2T80L
        };
        public static readonly CoachType[] ChairSoftA2T84LCodes = new CoachType[]
        {
        CoachType.A2T84L, CoachType.A84L, CoachType.A2T88, CoachType.A2T88L
        };
        public static readonly CoachType[] ChairSoftA2THLCodes = new CoachType[]
    {
        CoachType.A2THL
    };
        public static readonly CoachType[] ChairSoftA2TTLCodes = new CoachType[]
{
        CoachType.A2TTL
};
        public static readonly CoachType[] ChairSoftA44LCodes = new CoachType[]
{
        CoachType.A44L
};
        public static readonly CoachType[] ChairSoftCDCodes = new CoachType[]
{
        CoachType.CD, CoachType.CDL
};

        //Ngồi Cứng
        public static readonly CoachType[] ChairHardCodes = new CoachType[]
{
        CoachType.B64, CoachType.B66, CoachType.B80, CoachType.B80KM, CoachType.B80L, CoachType.B80LKM, CoachType.BuuVu, CoachType.OTHER
};

        public static readonly CoachType[] ChairHardBr124Codes = new CoachType[]
        {
        CoachType.Br124
        };
        public static readonly CoachType[] ChairHardBr104Codes = new CoachType[]
{
        CoachType.Br104
};
        /// <summary>
        /// NCKC is also listed in ChairSoftCodes. This array is tested earlier, so NCKC resolves to
        /// ChairHardNCKCCode and never to ChairSoftCode.
        /// </summary>
        public static readonly CoachType[] ChairHardNCKCCodes = new CoachType[]
        {
        CoachType.NCKC 
        };
        public static readonly CoachType[] ChairHardC70Codes = new CoachType[]
        {
        CoachType.C70
        };

        //Giường Nằm
        public static readonly CoachType[] Bed4Codes = new CoachType[]
        {
        CoachType.An24, CoachType.An24L, CoachType.AnBL25, CoachType.An25L, CoachType.AN25LV,
        CoachType.ANBL25V, CoachType.An28, CoachType.An28L, CoachType.An28LV, CoachType.AnBL28,
        CoachType.GPL, CoachType.ANBL28V, CoachType.An28LMV, CoachType.An28LM, CoachType.An28L2v,
        CoachType.An28LV3, CoachType.An24L2V,CoachType.AN24LV,CoachType.An24LV2, CoachType.An24LV2M,
        CoachType.An28LG3v
        };

        public static readonly CoachType[] Bed20Codes = new CoachType[]
        {
        CoachType.An20, CoachType.An20L, CoachType.An20LV
        };

        public static readonly CoachType[] Bed22LCodes = new CoachType[]
       {
        CoachType.An22L, CoachType.An26, CoachType.An26L, CoachType.An26LV
       };

        public static readonly CoachType[] Bed22LGCodes = new CoachType[]
        {
        CoachType.An22LG
        };

        /// <summary>
        /// An24L2V is also in Bed4Codes. It resolves here because this array is checked first.
        /// </summary>
        public static readonly CoachType[] Bed24L2VCodes = new CoachType[]
        {
        CoachType.An24L2V
        };

        public static readonly CoachType[] Bed6Codes = new CoachType[]
        {
        CoachType.Bn42, CoachType.Bn42L, CoachType.Bn48, CoachType.Bn48L, CoachType.BnBL42, CoachType.Bn42LM
        };
        public static readonly CoachType[] Bed6BDCodes = new CoachType[]
{
        CoachType.BD
};
        /// <summary>
        /// Null, empty, or a name that is not in CoachType makes Enum.Parse throw, and the catch
        /// turns that into OTHER. Enum.Parse also accepts a numeric string such as "5" and returns
        /// that underlying value, whether or not a member defines it.
        /// </summary>
        public static CoachCategory GetCoachCategory(this string toaxe)
        {
            CoachType enumtoaxe;
            try
            {
                enumtoaxe = (CoachType)Enum.Parse(typeof(CoachType), toaxe, true);
            }
            catch
            {
                // OTHER is in ChairHardCodes, which is checked first, so every unparsable input
                // ends as ChairHardCode. For example, "xyz" makes Parse throw, becomes OTHER, and
                // returns ChairHardCode at the first test.
                enumtoaxe = CoachType.OTHER;
            }

            // The first array that matches returns, so this sequence is the rule for overlapping
            // arrays. The hard-seat arrays come before ChairSoftCodes, which is why OTHER and NCKC
            // never reach the soft-seat tests.
            if (ChairHardCodes.Contains(enumtoaxe)) { return CoachCategory.ChairHardCode; }
            if (ChairHardBr104Codes.Contains(enumtoaxe)) { return CoachCategory.ChairHardBr104Code; }
            if (ChairHardBr124Codes.Contains(enumtoaxe)) { return CoachCategory.ChairHardBr124Code; }
            if (ChairHardNCKCCodes.Contains(enumtoaxe)) { return CoachCategory.ChairHardNCKCCode; }
            if (ChairHardC70Codes.Contains(enumtoaxe)) { return CoachCategory.ChairHardC70Code; }                          
            // Parsing ignores case, so "a64l" becomes A64L and returns ChairSoftCode here.
            if (ChairSoftCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftCode; }
            if (ChairSoft56Codes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftCode56; }
            if (ChairSoftA2TCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA2TCode; }
            if (ChairSoftA2T80LCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA2T80LCode; }
            if (ChairSoftA2T108Codes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA2T108Code; }
            if (ChairSoftA2T84LCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA2T84LCode; }
            if (ChairSoftA2THLCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA2THLCode; }
            if (ChairSoftA2TTLCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA2TTLCode; }
            if (ChairSoftA44LCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftA44LCode; }
            if (ChairSoftCDCodes.Contains(enumtoaxe)) { return CoachCategory.ChairSoftCDCode; }
            if (Bed24L2VCodes.Contains(enumtoaxe)) { return CoachCategory.Bed24L2VCode; }
            if (Bed4Codes.Contains(enumtoaxe)) { return CoachCategory.Bed4Code; }
            if (Bed20Codes.Contains(enumtoaxe)) { return CoachCategory.Bed20Code; }
            if (Bed22LCodes.Contains(enumtoaxe)) { return CoachCategory.Bed22LCode; }
            if (Bed22LGCodes.Contains(enumtoaxe)) { return CoachCategory.Bed22LGCode; }
            if (Bed6Codes.Contains(enumtoaxe)) { return CoachCategory.Bed6Code; }
            if (Bed6BDCodes.Contains(enumtoaxe)) { return CoachCategory.Bed6BDCode; }
            // Reached by a parsed value that is in no array, such as an undefined number from a
            // numeric string. Such input is reported as soft-seat, whereas text that fails to
            // parse goes through OTHER to hard-seat.
            return CoachCategory.ChairSoftCode;
        }
    }
}
