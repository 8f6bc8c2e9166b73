/*
 * Request and reply of the seat search in one coach: the reply splits the coach's seats into main
 * seats and extra seats, each a DMLoaiChoVatLy.
 */
using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    public class TimKiemChoByToaXeInput
    {
        public string BookingCode { get; set; }
        public int DMTauId { get; set; }
        public int DMToaVLId { get; set; }
        public string[] LoaiCho { get; set; }
    }

    public class TimKiemChoByToaXeOutput
    {
        public List<DMLoaiChoVatLy> ChoChinhs { get; set; }
        public List<DMLoaiChoVatLy> ChoPhus { get; set; }
        public int ChoChinhStatus { get; set; }
    }
}
