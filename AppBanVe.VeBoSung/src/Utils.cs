/*
 * Spells a whole number out as a Vietnamese money amount in words; for example, 105 becomes "Một
 * trăm lẻ năm đồng". So2Chu walks the digits from the right in groups of three and prepends digit
 * words and group names to the result. It then tidies commas and spacing and appends the currency
 * word.
 */
using System;

namespace AppBanVe.VeBoSung
{
    public class Utils
    {
        public static string So2Chu(long number)
        {
            string[] mang = { "không", "một", "hai", "ba", "bốn",
                              "năm", "sáu", "bảy", "tám", "chín" };
            string[] donvi = { "", "nghìn", "triệu", "tỉ" };
            // The sign is dropped, so a negative amount is spelled like its absolute value.
            number = Math.Abs(number);
            long n = number.ToString().Length;
            long so3;
            string chuoiSo = number.ToString();
            string ketqua = "";

            for (int i = 0; i <= n - 1; i++) // loai bo cac so 0 o dau.
            {
                if (chuoiSo.Substring(0, 1) == "0")
                {
                    number = int.Parse(chuoiSo.Substring((int)(n - i)));
                    chuoiSo = number.ToString();
                }
            }

            // Zero returns the bare digit word with no currency suffix.
            if (chuoiSo == "0")
            {
                return mang[0];
            }
            n = chuoiSo.Length;
            if (n == 0)
            {
                ketqua = "";
            }

            long so2;
            long so1;
            int j = 0;
            // Each pass takes one group of up to three digits: so3 is the unit, so2 the ten and
            // so1 the hundred, with -1 marking a position past the left end; j counts groups from
            // the right.
            while (n > 0)
            {
                so3 = int.Parse(chuoiSo.Substring((int)(n - 1), 1));
                n = n - 1;
                if (n > 0)
                    so2 = int.Parse(chuoiSo.Substring((int)(n - 1), 1));
                else
                    so2 = -1;
                n = n - 1;

                if (n > 0)
                    so1 = int.Parse(chuoiSo.Substring((int)(n - 1), 1));
                else
                    so1 = -1;

                n = n - 1;
                // A group name is added only when the group has a nonzero digit, except groups
                // with j = 0, 3, 6 and so on, which always get a comma marker.
                if ((so3 > 0) || (so2 > 0) || (so1 > 0) || (j % 3 == 0))
                {
                    // j % 3 of 1 picks nghìn and 2 picks triệu; j = 3 gives the marker "tỉ, " and
                    // j = 6 gives "tỉ tỉ, ".
                    if (j % 3 != 0)
                        ketqua = donvi[(j % 3 - 1) % 3 + 1] + " " + ketqua;
                    else
                    {
                        string temp = "";
                        for (int k = 1; k <= j / 3; k++)
                        {
                            temp = " tỉ" + temp;
                        }
                        ketqua = temp.TrimStart() + ", " + ketqua;
                    }
                }

                j++;

                // A unit 1 after a tens digit of 2 or more reads mốt, so 21 gives hai mươi mốt; a
                // unit 5 after a nonzero tens digit reads lăm.
                if (so3 == 1)
                {
                    if (so2 > 1)
                        ketqua = "mốt " + ketqua;
                    else
                        ketqua = "một " + ketqua;
                }
                else if ((so3 == 5) && so2 > 0)
                    ketqua = "lăm " + ketqua;
                else if (so3 > 0)
                {
                    ketqua = mang[so3] + " " + ketqua;
                }

                if (so2 < 0)
                    break;
                // A zero tens digit before a nonzero unit adds lẻ, so 1005 gives một nghìn không
                // trăm lẻ năm.
                if ((so2 == 0) && (so3 > 0))
                    ketqua = "lẻ " + ketqua;
                else
                if (so2 == 1)
                    ketqua = "mười " + ketqua;
                else if (so2 > 1)
                    ketqua = (mang[so2] + " mươi " + ketqua);
                if (so1 < 0)
                    break;
                if ((so1 > 0) || (so2 > 0) || (so3 > 0))
                {
                    ketqua = mang[so1] + " trăm " + ketqua;
                }
            }

            //fix bộ tỉ
            while (ketqua != ketqua.Replace(", tỉ", ","))
            {
                // Removes any tỉ directly after a comma, repeating until none remain.
                ketqua = ketqua.Replace(", tỉ", ",");
            }
            //fix dấu phẩy
            while (ketqua != ketqua.Replace(", ,", ","))
            {
                // Collapses the doubled commas left by empty groups, so "một tỉ, , " becomes "một
                // tỉ,".
                ketqua = ketqua.Replace(", ,", ",");
            }
            ketqua = ketqua.Trim();
            // Capitalises the first letter; the next line drops the trailing comma left by the j =
            // 0 marker.
            ketqua = ketqua.Substring(0, 1).ToUpper() + ketqua.Substring(1);
            ketqua = ketqua.Substring(0, ketqua.Length - 1);
            ketqua = ketqua.Trim();
            // An amount ending on a group word, trăm, mươi or mười gets đồng chẵn, so 1000 gives
            // Một nghìn đồng chẵn.
            if (ketqua.EndsWith("tỉ") || ketqua.EndsWith("triệu") || ketqua.EndsWith("nghìn") || ketqua.EndsWith("trăm") || ketqua.EndsWith("mươi") || ketqua.EndsWith("ười"))
            {
                ketqua = ketqua + " đồng chẵn";
            }
            else
                ketqua = ketqua + " đồng";
            return ketqua;
        }
        public static bool MSTValidator(string mst)
        {
            return true;
        }
    }
}
