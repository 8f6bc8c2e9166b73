using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppBanVe.Common;
using Prism;
using Prism.Ioc;
using AppBanVe.CheckOut.Views;
using Infra.Common.Extensions;
using AppBanVe.Common.NetCores;
using AppBanVe.Common.NetCores.Utilities;
using AppBanVe.Common.NetCores.Http;
using AppBanVe.Common.NetCores.Storage;
using Rg.Plugins.Popup.Services;
using AppBanVe.Common.QueryRepresentationModels;
using AppBanVe.Common.DataRepresentationModels;
using Infra.Common.Views;

namespace AppBanVe.MyTicket.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketPage : ChildContentPage
    {
    }
}
