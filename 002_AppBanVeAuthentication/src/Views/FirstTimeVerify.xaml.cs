using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Authentication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstTimeVerify : ContentPage
    {
        public FirstTimeVerify()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The name must match the close button's Clicked attribute in the XAML, or loading fails.
        /// </summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
        }
    }
}
