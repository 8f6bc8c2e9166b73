/*
 * Xamarin.Forms page whose list handlers clear any tapped or selected row and switch the list's
 * selection off, so rows keep no highlight after a touch.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Infra.Common.Views;

namespace AppBanVe.VeBoSung.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VeBoSungPage : ChildContentPage
    {
        public VeBoSungPage()
        {
            InitializeComponent();
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>
        /// Clearing SelectedItem here raises ItemSelected again with a null item, which reaches
        /// this handler and clears again.
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
