using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Controls
{
    /// <summary>
    /// One day of the calendar (its BindingContext is a DayModel); a tap picks it through the
    /// page's ChonNgayCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayView : ContentView
    {
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
            nameof(ParentContext), typeof(ThongTinNgayViewModel), typeof(DayView), null);

        public DayView()
        {
            InitializeComponent();
        }

        public ThongTinNgayViewModel ParentContext
        {
            get { return (ThongTinNgayViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }
    }
}
