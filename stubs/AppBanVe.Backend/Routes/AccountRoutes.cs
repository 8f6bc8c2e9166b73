// Backend stand-in for the railway's servers: staff sign-in, devices, ticket gate, password, staff profile
// (DanhMuc/Mobile NhanVien APIs) and the system settings and catalogues (BanVe HeThong APIs).
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace AppBanVe.Backend;

public static class AccountRoutes
{
    public class LoginInput { public string UserName, Password, DeviceId; }
    public class ChangePasswordInput { public string OldPassword, NewPassword, ConfirmPassword; }
    public class DeviceInput { public string DeviceKey, ClientID, SerialNumber, IMEI, Manufacturer, Model, Platform, PlatformVersion; }
    public class UserNameInput { public string UserName; }
    public class ThietBiInput { public string MaCT, ThietBiID, UserName, UserID, FireBaseToken; public int LoaiNV, NhanVienID, LoaiThietBi; }
    public class ProfileInput
    {
        public string UserName, TenNV, Email, DiaChi, DienThoai, CMT, BiDanh, Avarta, SDTNguoiThan;
        public DateTime? NgaySinh;
        public short? GioiTinh;
    }
    public class SettingParam { public JObject Param; }

    public static void Map(WebApplication app, State s)
    {
        // Sign-in (staff): user and password from the data file; a locked device cannot sign in.
        app.Route<LoginInput>(s, "POST", "/banveold/api/TaiKhoan/DangNhap", Auth.None, c =>
        {
            var a = s.Account(c.In.UserName?.Trim());
            if (string.IsNullOrWhiteSpace(c.In.UserName) || string.IsNullOrEmpty(c.In.Password))
                return Api.Err("Chưa nhập tài khoản hoặc mật khẩu đăng nhập");
            if (a == null || a.Password != c.In.Password) return Api.Err("Tài khoản hoặc mật khẩu không chính xác");
            if (a.TrangThai == 0) return Api.Err("Tài khoản đã bị khóa");
            var dev = s.Device(c.In.DeviceId);
            if (dev != null && dev.Status == 1) return Api.Err("Thông tin thiết bị không chính xác: thiết bị đã bị khóa");
            var token = s.IssueToken(a);
            return Api.Ok(new
            {
                AccessToken = token, RefreshToken = State.RandomCode(32), IDToken = State.RandomCode(32), TokenType = "Bearer",
                ExpiresIn = s.Data.TokenLifetimeSeconds, a.UserName, UserFullName = a.TenNV, Roles = string.Join(",", a.Roles),
                ClientID = "MBanVe", a.NhanVienID, a.LoaiNV, a.MaCV,
            }, "Đăng nhập thành công");
        });

        // Password change of the signed-in account.
        app.Route<ChangePasswordInput>(s, "POST", "/banveold/api/TaiKhoan/DoiMatKhau", Auth.Required, c =>
        {
            if (c.User.Password != c.In.OldPassword) return Api.Err("Mật khẩu cũ không chính xác");
            if (c.In.NewPassword == null || c.In.NewPassword.Length < 6) return Api.Err("Mật khẩu phải có 6 ký tự trở lên");
            if (c.In.NewPassword != c.In.ConfirmPassword) return Api.Err("Xác nhận mật khẩu chưa chính xác");
            if (c.In.NewPassword == c.In.OldPassword) return Api.Err("Mật khẩu mới phải khác mật khẩu cũ");
            c.User.Password = c.In.NewPassword;
            return Api.Ok(new { Status = 0, Message = "Thay đổi mật khẩu thành công" });
        });

        // Device registration status: 0 active, 1 locked, 2 not registered, 3 reported and awaiting approval.
        app.Route<DeviceInput>(s, "POST", "/mobile/api/ThietBi/CheckDevice", Auth.Optional, c =>
        {
            if (string.IsNullOrWhiteSpace(c.In.DeviceKey)) return Api.Err("Thiếu mã thiết bị");
            var d = s.Device(c.In.DeviceKey);
            return Api.Ok(new { DeviceKey = c.In.DeviceKey, DeviceName = d?.DeviceName ?? c.In.DeviceKey, Status = d?.Status ?? 2, c.In.ClientID });
        });

        app.Route<DeviceInput>(s, "POST", "/mobile/api/ThietBi/InformNewDevice", Auth.Optional, c =>
        {
            if (string.IsNullOrWhiteSpace(c.In.DeviceKey)) return Api.Err("Thiếu mã thiết bị");
            var d = s.Device(c.In.DeviceKey);
            if (d == null) s.Data.Devices.Add(d = new Device { DeviceKey = c.In.DeviceKey, Status = 3 });
            d.Manufacturer = c.In.Manufacturer; d.Model = c.In.Model; d.Platform = c.In.Platform; d.PlatformVersion = c.In.PlatformVersion;
            d.SerialNumber = c.In.SerialNumber; d.IMEI = c.In.IMEI;
            d.DeviceName ??= c.In.DeviceKey;
            return Api.Ok(new { d.DeviceKey, d.DeviceName, d.Status, d.Manufacturer, d.Model, d.Platform, d.PlatformVersion }, "Đã ghi nhận thông tin thiết bị");
        });

        // Ticket gate (cửa vé) of the signed-in staff member.
        app.Route<DeviceInput>(s, "POST", "/cuave/api/CuaVe/GetTicketGateInfo", Auth.Required, c =>
        {
            var g = s.GateOf(c.User);
            if (g == null) return Api.Err("Nhân viên chưa được phân công cửa vé");
            var d = s.Device(c.In.DeviceKey);
            if (d != null && d.Status != 0) return Api.Err("Thiết bị chưa được đăng ký hoặc đã bị khóa");
            return Api.Ok(new { g.MaCV, g.TenCV, g.MaCT, g.MaDV, g.TenDV, g.DiaChi, s.CompanyOf(g.MaCT)?.TenCT, DeviceKey = c.In.DeviceKey });
        });

        app.Route<UserNameInput>(s, "GET", "/danhmuc/api/NhanVien/GetNhanVienByUserName", Auth.Required, c =>
        {
            var a = s.Account(c.In.UserName);
            if (a == null) return Api.Err("Tài khoản chưa được kích hoạt");
            return Api.Ok(Profile(s, a));
        });

        // Own profile only; phone and e-mail checked.
        app.Route<ProfileInput>(s, "POST", "/mobile/api/NhanVien/CapNhatThongTinNhanVien", Auth.Required, c =>
        {
            if (!string.Equals(c.In.UserName, c.User.UserName, StringComparison.OrdinalIgnoreCase)) return Api.Err("Chỉ được cập nhật thông tin của chính mình");
            if (string.IsNullOrWhiteSpace(c.In.TenNV)) return Api.Err("Họ tên không được để trống");
            var phone = c.In.DienThoai?.Trim();
            if (!string.IsNullOrEmpty(phone) && !System.Text.RegularExpressions.Regex.IsMatch(phone, @"^(\+84|0)\d{9,10}$")) return Api.Err("Số điện thoại không hợp lệ");
            if (!string.IsNullOrWhiteSpace(c.In.Email) && !System.Text.RegularExpressions.Regex.IsMatch(c.In.Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return Api.Err("Email không hợp lệ");
            var a = c.User;
            a.TenNV = c.In.TenNV.Trim(); a.DienThoai = phone; a.Email = c.In.Email?.Trim(); a.DiaChi = c.In.DiaChi; a.CMT = c.In.CMT;
            a.BiDanh = c.In.BiDanh; a.NgaySinh = c.In.NgaySinh; a.GioiTinh = c.In.GioiTinh;
            if (!string.IsNullOrEmpty(c.In.Avarta)) a.Avarta = c.In.Avarta;
            return Api.Ok(1, "Cập nhật thông tin thành công");
        });

        app.Route<ThietBiInput>(s, "POST", "/mobile/api/NhanVien/DangKyThietBiDangNhap", Auth.Required, c =>
        {
            if (!string.Equals(c.In.UserName, c.User.UserName, StringComparison.OrdinalIgnoreCase)) return Api.Err("Thông tin đăng ký thiết bị không khớp tài khoản");
            if (string.IsNullOrWhiteSpace(c.In.ThietBiID)) return Api.Err("Thiếu mã thiết bị");
            c.User.ThietBiID = c.In.ThietBiID;
            return Api.Ok(1);
        });
        app.Route<ThietBiInput>(s, "POST", "/mobile/api/NhanVien/XoaDangKyThietBiDangNhap", Auth.Required, c =>
        {
            if (c.User.ThietBiID == c.In.ThietBiID) c.User.ThietBiID = null;
            return Api.Ok(1);
        });
        app.Route<ThietBiInput>(s, "POST", "/mobile/api/NhanVien/DangKyThietBiFireBase", Auth.Optional, c =>
            string.IsNullOrWhiteSpace(c.In.ThietBiID) || string.IsNullOrWhiteSpace(c.In.FireBaseToken) ? Api.Err("Thiếu thông tin thiết bị") : Api.Ok(1));

        // System settings; the body is {param: SettingInput}.
        app.Route<SettingParam>(s, "POST", "/banve/api/HeThong/GetSetting", Auth.Required, c =>
        {
            var st = s.Data.Settings;
            return Api.Ok(new
            {
                st.DataVersion, st.GiaBaoHiem, st.ThoiGianGiuVe, st.ThoiGianGiuVeOnline, st.ThoiGianGiuVeTraSau, st.ChanBanTruocGio, st.SoChoToiDa,
                st.Hotline, ServerTime = DateTime.Now, AppVersion = s.StoreVersion,
                IsUpdateDanhMuc = (string)c.In.Param?["CurrentDataVersion"] != st.DataVersion.ToString(),
            });
        });

        app.Route<JObject>(s, "GET", "/banve/api/HeThong/GetDanhMuc", Auth.Required, c => Api.Ok(new
        {
            ListGaBacNam = s.Data.Stations.Select(g => new { g.Id, g.MaGa, g.TenGa, g.SKeys, g.Km }),
            ListLoaiCho = s.Data.SeatTypes.Select(t => new { t.MaLoaiCho, t.DienGiai, t.NhomCho }),
            ListNhomCho = s.Data.SeatGroups.Select(g => new { g.Code, g.Name }),
            ListDoiTuongKH = s.Data.PassengerTypes.Select(p => new { p.MaPT, p.TenPT, p.TenPTOnline, p.TyLe, p.MoTaDoiTuong, p.CanNgaySinh }),
            ListPhuongThucTT = s.Data.PaymentMethods.Select(p => new { MaPTTT = p.CongTT, p.TieuDe, p.MoTa, p.Icon }),
            s.Data.Settings.DataVersion,
        }));
    }

    /// <summary>The staff record as the app's NhanVienModel.</summary>
    public static object Profile(State s, Account a)
    {
        var g = s.GateOf(a);
        var co = s.CompanyOf(g?.MaCT);
        return new
        {
            a.NhanVienID, a.TenNV, a.PathDonVi, MaCT = g?.MaCT, a.LoaiNV, a.UserName, a.UserID, a.Email, a.DiaChi, a.DienThoai, a.NgaySinh,
            a.GioiTinh, a.CMT, a.BiDanh, a.Avarta, a.TrangThai, Deleted = false, a.ThietBiID, co?.TenCT, co?.FileAPIKey, co?.LogoUrl, g?.MaCV, g?.MaDV,
        };
    }
}
