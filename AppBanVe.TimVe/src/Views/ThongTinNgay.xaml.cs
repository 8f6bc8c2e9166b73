/*
 * Code-behind for a XAML page whose list view handlers clear any tapped or selected row and turn
 * selection off, so rows show no highlight.
 */
using AppBanVe.Common.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinNgay : ContentPage
    {
        public ThongTinNgay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cleared selection and disabled mode persist, so later taps select nothing.
        /// </summary>
        void ListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }

        /// <summary>
        /// Setting SelectedItem to null raises this event again, and the repeat call just clears it
        /// once more.
        /// </summary>
        void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
            (sender as ListView).SelectionMode = ListViewSelectionMode.None;
        }
    }

 
}
