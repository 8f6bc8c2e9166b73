/*
 * Adds a bindable ParentContext property to this view cell, so a binding can supply an object that
 * a change handler receives.
 */
using AppBanVe.Common.Services.ThongTinToa;
using AppBanVe.TimVe.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Cells.SoDoToa
{
    public partial class sodotoa_ngoimemA2T84L : ViewCell
    {
        /// <summary>
        /// The default is null and the binding is one-way; OnParentContextPropertyChanged runs with
        /// the old and new values whenever the value changes.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(object), null, BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null, null);
    }
}
