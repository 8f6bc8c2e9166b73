/*
 * Code-behind for a page whose two radio buttons stay opposite: when either one's checked state
 * changes, its handler sets the other to the reverse.
 */
using Plugin.InputKit.Shared.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.CheckOut.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinHanhKhach : ContentPage
    {
        public ThongTinHanhKhach()
        {
            InitializeComponent();
        }

        void RdbNotCheckHoaDon_Checked(System.Object sender, System.EventArgs e)
        {
            // Unchecking this button also checks the other one, so exactly one stays selected.
            rdbCheckHoaDon.IsChecked = !rdbNotCheckHoaDon.IsChecked;
        }

        void RdbCheckHoaDon_Checked(System.Object sender, System.EventArgs e)
        {
            rdbNotCheckHoaDon.IsChecked = !rdbCheckHoaDon.IsChecked;
        }
    }
}
