// Stand-in for Prism.Forms: Prism.Services.IPageDialogService (alerts and action sheets on the page the user sees).
using System.Threading.Tasks;
using Prism.Navigation;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    /// <summary>Uses the shown page's DisplayAlert / DisplayActionSheet, which the platform answers.</summary>
    internal sealed class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => PageTree.Current?.DisplayAlert(title, message, cancelButton) ?? Task.CompletedTask;

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => PageTree.Current?.DisplayAlert(title, message, acceptButton, cancelButton) ?? Task.FromResult(false);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => PageTree.Current?.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons) ?? Task.FromResult<string>(null);
    }
}
