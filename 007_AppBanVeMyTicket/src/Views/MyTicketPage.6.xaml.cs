using AppBanVe.CheckOut.Services;
using AppBanVe.Common;
using AppBanVe.Common.ServiceInterfaces;
using AppBanVe.Common.Services;
using AppBanVe.Common.ViewsPopup;
using AppBanVe.MyTicket;
using AppBanVe.MyTicket.Models;
using Infra.Common.Base.Frames;
using Infra.Common.Convert;
using Infra.Common.Events;
using Infra.Common.Ioc;
using Infra.Common.Std;
using Infra.Common.Styles;
using Infra.Common.Views;
using Infra.Common.Views.Behaviors;
using Infra.Utils.DeviceOrientations;
using Prism.Events;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;


using Xamarin.Forms.Xaml;
using Infra.Common.Views.Navigations;
using AppBanVe.MyTicket.ViewModels;
using Infra.Common.Views.Stacks;
using Infra.Common.Data;
using Xamarin.Forms.Shapes;
using Prism.Commands;
using Plugin.Toast;
using MonkeyCache.FileStore;
using FFImageLoading.Transformations;
using FFImageLoading.Work;

namespace AppBanVe.MyTicket.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketPage : ChildContentPage
    {
        /// <summary>
        /// Details of the signed-in customer; stays null until something assigns it, so any use
        /// before sign-in data arrives must allow for null.
        /// </summary>
        ResultUserInfo_Common userInfo;
        /// <summary>
        /// Created up front so the page always has a ticket model to read, even before ticket data
        /// is loaded.
        /// </summary>
        MyTicketModel myTicketModel = new MyTicketModel();
        /// <summary>
        /// Starts closed; tracks whether the barcode view is currently shown.
        /// </summary>
        bool isBarCodeOpen = false;
    }
}
