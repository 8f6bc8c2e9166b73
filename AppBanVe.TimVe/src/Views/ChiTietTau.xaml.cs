/*
 * Code-behind for a page that gives its car list and its ticket layout their item templates in
 * code, and turns off list selection once a row is touched.
 */
using FFImageLoading;
using Infra.Common.Form;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Views {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ChiTietTau : ContentPage {
    public ChiTietTau() {
      InitializeComponent();
      // The templates are set after InitializeComponent, which creates listToaXe and listVeXin.
      listToaXe.ItemTemplate = CreateToaTemplate();
      BindableLayout.SetItemTemplate(listVeXin, CreateVeXinTemplate());
    }

    /// <summary>
    /// Clearing the selection and switching SelectionMode to None keeps a tapped row from staying
    /// highlighted.
    /// </summary>
    void ListView_ItemTapped(object sender, ItemTappedEventArgs e) {
      (sender as ListView).SelectedItem = null;
      (sender as ListView).SelectionMode = ListViewSelectionMode.None;
    }

    /// <summary>
    /// Does the same on selection changes, so no item stays selected.
    /// </summary>
    void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      (sender as ListView).SelectedItem = null;
      (sender as ListView).SelectionMode = ListViewSelectionMode.None;
    }
  }
}
