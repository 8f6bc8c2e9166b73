namespace AppBanVe.Authentication.Models
{
    /// <summary>
    /// Body of the password change (BanVeOld_api api/TaiKhoan/DoiMatKhau).
    /// </summary>
    public class ChangePasswordInput
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
