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
      BindableLayout.SetItemTemplate(listVeXin, CreateToaTemplate());
    }

    /// <summary>
    /// Attach only to ListViews; any other sender makes the cast null and throws here.
    /// </summary>
    void ListView_ItemTapped(object sender, ItemTappedEventArgs e) {
      (sender as ListView).SelectedItem = null;
      (sender as ListView).SelectionMode = ListViewSelectionMode.None;
    }

    /// <summary>
    /// Clearing SelectedItem raises this event again, and that second run just sets null once more.
    /// </summary>
    void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
      (sender as ListView).SelectedItem = null;
      (sender as ListView).SelectionMode = ListViewSelectionMode.None;
    }

    /// <summary>
    /// Page resources win over application resources. Returns null if neither has the key, so
    /// the label keeps its default style.
    /// </summary>
    private object FindStaticResource(string key) {
      if (Resources != null && Resources.TryGetValue(key, out var value))
        return value;
      if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
        return value;
      return null;
    }
  }
}
