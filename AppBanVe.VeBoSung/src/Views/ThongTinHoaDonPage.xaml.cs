/*
 * Code-behind for a Xamarin.Forms child page that loads its XAML and resets a ListView's
 * selection, so tapped rows stay unhighlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.VeBoSung.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinHoaDonPage : Infra.Common.Views.ChildContentPage
    {
        public ThongTinHoaDonPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the selection and sets SelectionMode to None, so after the first tap the list
        /// stops selecting rows at all.
        /// </summary>
        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            (sender as Xamarin.Forms.ListView).SelectedItem = null;
            (sender as Xamarin.Forms.ListView).SelectionMode = Xamarin.Forms.ListViewSelectionMode.None;
            return;
        }

        /// <summary>
        /// Performs the same reset as the tap handler whenever the selected item changes.
        /// </summary>
        void ListView_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            (sender as Xamarin.Forms.ListView).SelectedItem = null;
            (sender as Xamarin.Forms.ListView).SelectionMode = Xamarin.Forms.ListViewSelectionMode.None;
            return;
        }
    }
}
