/*
 * Code-behind for a XAML page based on ChildContentPage whose list views keep no selection: each
 * tap or selection clears the selected item and turns selection off.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppBanVe.VeBoSung.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoThuChiPage : Infra.Common.Views.ChildContentPage
    {
        public BaoCaoThuChiPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Once selection mode is None, later taps fire only this handler.
        /// </summary>
        void ListView_ItemTapped(Object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>
        /// Clearing SelectedItem here re-raises ItemSelected with a null item.
        /// </summary>
        void ListView_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }
}
