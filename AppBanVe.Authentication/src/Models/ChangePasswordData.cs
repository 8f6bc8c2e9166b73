namespace AppBanVe.Authentication.Models
{
    /// <summary>
    /// Answer of the password change; Status 0 = changed.
    /// </summary>
    public class ChangePasswordData
    {
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
