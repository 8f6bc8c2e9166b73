/*
 * A list cell whose layout comes from its compiled XAML and which exposes the page view model
 * through a two-way bindable ParentContext property.
 */
using Infra.Common.Form.Helpers;

using AppBanVe.Common;

using Newtonsoft.Json;
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppBanVe.TimVe.ViewModels;
using AppBanVe.TimVe;
using Plugin.InputKit.Shared.Controls;
using Prism.Services;
using Infra.Common.Form;
using DataType = Infra.Common.Form.Controls.DataType;
namespace AppBanVe.TimVe.Cells.SoDoToa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sodotoa_ngoimemA2T80L : ViewCell
    {
        #region Khai báo biến
        /// <summary>
        /// Stores an object with a null default; two-way mode lets values set in the cell flow back
        /// to the bound source.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(object), null, BindingMode.TwoWay, null, OnParentContextPropertyChanged);

        #endregion

        public ChiTietTauPageViewModel ParentContext
        {
            // A bound value that is not a ChiTietTauPageViewModel fails this cast; null passes
            // through.
            get { return (ChiTietTauPageViewModel)GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        /// <summary>
        /// Runs on every ParentContext change but does nothing.
        /// </summary>
        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        public sodotoa_ngoimemA2T80L()
        {
            InitializeComponent();
        }
    }
}
