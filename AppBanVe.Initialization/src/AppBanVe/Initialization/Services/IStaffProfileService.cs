/*
 * Asynchronous operations on an NhanVienModel; UpdateAvata also takes a source string alongside
 * the model.
 */
using Infra.Common.DTO;
using Infra.Common.Form.Models;
using System.Threading.Tasks;

namespace AppBanVe.Initialization.Services
{
    public interface IStaffProfileService
    {
        Task CapNhatThongTinNhanVien(NhanVienModel input);                 
        Task UpdateAvata(NhanVienModel UserProfile, string source);
    }
}
