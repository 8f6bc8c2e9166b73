/*
 * Request and reply of the train search: station codes, a travel day and seat type codes go in,
 * and the trains found come back with a booking code.
 */
using System;
using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    public class TimKiemTauInput
    {
        public string MaGaDi { get; set; }
        public string MaGaDen { get; set; }
        public DateTime NgayDi { get; set; }
        public string[] LoaiCho { get; set; }
        public string BookingCode { get; set; }
    }

    public class TimKiemTauOutput
    {
        public List<DMTau> ListTau { get; set; }
        public string BookingCode { get; set; }
    }
}
