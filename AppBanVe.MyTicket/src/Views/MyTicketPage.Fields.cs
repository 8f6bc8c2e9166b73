/*
 * Declares the ticket page's per-instance state: the user info, a ticket model and a barcode-open
 * flag.
 */
using AppBanVe.CheckOut.Services;
using AppBanVe.Common;
using AppBanVe.Common.Services;
using AppBanVe.MyTicket;
using AppBanVe.MyTicket.Models;
using Infra.Common.Events;
using Infra.Common.Views;
using Prism.Events;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;


using Xamarin.Forms.Xaml;
using AppBanVe.MyTicket.ViewModels;
using Xamarin.Forms.Shapes;
using Prism.Commands;
using Plugin.Toast;
using MonkeyCache.FileStore;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace AppBanVe.MyTicket.Views
{
    public partial class MyTicketPage : ChildContentPage
    {
        ResultUserInfo_Common userInfo;
        /// <summary>
        /// Built by the field initializer, so every page instance starts with its own model rather
        /// than sharing one.
        /// </summary>
        MyTicketModel myTicketModel = new MyTicketModel();
        /// <summary>
        /// Starts false, so the barcode is taken as closed when the page is created.
        /// </summary>
        bool isBarCodeOpen = false;
    }
}
