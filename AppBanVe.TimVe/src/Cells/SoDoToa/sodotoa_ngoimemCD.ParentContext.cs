/*
 * Declares the bindable ParentContext property on this seat cell, and any change to it goes to
 * OnParentContextPropertyChanged.
 */
using AppBanVe.TimVe.Controls;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoimemCD : ViewCell
    {
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(object), propertyChanged: OnParentContextPropertyChanged);
    }
}
