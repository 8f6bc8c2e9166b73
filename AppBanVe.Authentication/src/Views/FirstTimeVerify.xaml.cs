/*
 * Compiled XAML page whose button closes it, popping a modal page first, otherwise the navigation
 * stack.
 */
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
        async void Button_Clicked(object sender, EventArgs e)
        {
            // NavigationStack needs more than one page because the root can't be popped, so a lone
            // root page ignores the click.
            if (Navigation.ModalStack.Count > 0)
                await Navigation.PopModalAsync();
            else if (Navigation.NavigationStack.Count > 1)
                await Navigation.PopAsync();
        }
    }
}
