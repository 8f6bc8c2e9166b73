/*
 * Builds the detail page's whole view tree in code: a blue header with a back button, two tabs, a
 * scrolling block of booking details and a ticket list. All data and actions come from bindings on
 * the page's BindingContext: the back and tab commands, the IsThongTinChung and IsDanhSachVe
 * flags, and the Booking and DSVeBan properties. The two flags decide which tab's content and
 * underline are visible. The static helpers each build one repeated element and read styles and
 * fonts from the application resources, so those resources must be loaded before
 * InitializeComponent runs.
 */
using Infra.Common.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.Report.Views
{
    public partial class DanhSachVeBanChiTietPage : ChildContentPage
    {
        /// <summary>
        /// Set to the page itself at the start of InitializeComponent.
        /// </summary>
        private DanhSachVeBanChiTietPage cov;
        private static readonly Color PrimaryColor = Color.FromHex("#2FA4E7");
        private static readonly Color LightGrayColor = Color.FromHex("#F0F0F0");
        private static readonly Color SeparatorColor = Color.FromHex("#CCD0D4");

        private void InitializeComponent()
        {
            cov = this;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Title = "Danh sách vé bán";
            BackgroundColor = PrimaryColor;

            var root = new StackLayout
            {
                BackgroundColor = LightGrayColor,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, -35),
                Padding = new Thickness(0, 0, 0, 35)
            };

            // Header with back button and title
            var headerGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = PrimaryColor
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });

            var backLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoBackCommand");
            backLayout.GestureRecognizers.Add(backTap);
            backLayout.Children.Add(new Label
            {
                Text = "\uF053",
                FontSize = 20,
                FontFamily = FindResource<string>("FontAwesomeSolid"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            headerGrid.Children.Add(backLayout, 0, 0);

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            titleLayout.Children.Add(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = FindResource<Style>("LargeBold"),
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                Text = "Danh sách vé bán chi tiết"
            });
            headerGrid.Children.Add(titleLayout, 1, 0);
            root.Children.Add(headerGrid);

            // Tabs
            var tabLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.White
            };
            var tabGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            tabGrid.Children.Add(CreateTab("THÔNG TIN CHUNG", "TapThongTinChungCommand"), 0, 0);
            tabGrid.Children.Add(CreateTab("DANH SÁCH VÉ", "TapDanhSachVeCommand"), 2, 0);

            var tabSeparator = new BoxView
            {
                Color = SeparatorColor,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };
            Grid.SetRowSpan(tabSeparator, 2);
            tabGrid.Children.Add(tabSeparator, 1, 0);

            tabGrid.Children.Add(CreateTabIndicator("IsThongTinChung"), 0, 1);
            var danhSachVeIndicator = CreateTabIndicator("IsDanhSachVe");
            Grid.SetColumnSpan(danhSachVeIndicator, 1);
            tabGrid.Children.Add(danhSachVeIndicator, 2, 1);

            tabLayout.Children.Add(tabGrid);
            tabLayout.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                Color = LightGrayColor,
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            root.Children.Add(tabLayout);

            // General information
            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            scrollView.SetBinding(VisualElement.IsVisibleProperty, "IsThongTinChung");

            var infoLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(0)
            };
            infoLayout.Children.Add(CreateInfoLabel("Ngày bán: ", "Booking.ThoiGianBan", new Thickness(15, 15, 0, 5), " {0:HH:mm dd/MM/yyyy}"));
            infoLayout.Children.Add(CreateInfoLabel("Mã đặt chỗ: ", "Booking.BookingCode", new Thickness(15, 5, 0, 5)));
            infoLayout.Children.Add(CreateInfoLabel("Số lượng: ", "Booking.SoVeBan", new Thickness(15, 5, 0, 5)));
            infoLayout.Children.Add(CreateInfoLabel("Tiền thu: ", "Booking.SoTienBanText", new Thickness(15, 5, 0, 5)));

            var buyerLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(15, 5)
            };
            buyerLayout.Children.Add(CreateSectionHeader("list_blue_72", "Thông tin người mua"));
            buyerLayout.Children.Add(CreateSectionDivider());
            buyerLayout.Children.Add(CreateInfoLabel("Họ và tên: ", "Booking.HoTen", new Thickness(0, 5, 0, 5)));
            buyerLayout.Children.Add(CreateInfoLabel("Giấy tờ: ", "Booking.SoGiayTo", new Thickness(0, 5, 0, 5)));
            buyerLayout.Children.Add(CreateInfoLabel("Email: ", "Booking.Email", new Thickness(0, 5, 0, 5)));
            buyerLayout.Children.Add(CreateInfoLabel("Số ĐT: ", "Booking.Mobile", new Thickness(0, 5, 0, 5), captionStyle: FindResource<Style>("MedReg")));
            infoLayout.Children.Add(buyerLayout);

            var invoiceLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(15, 5)
            };
            invoiceLayout.Children.Add(CreateSectionHeader("ticket_blue_72", "Thông tin xuất hóa đơn"));
            invoiceLayout.Children.Add(CreateSectionDivider());
            invoiceLayout.Children.Add(CreateInfoLabel("Đơn vị: ", "Booking.CongTy", new Thickness(0, 5, 0, 5)));
            invoiceLayout.Children.Add(CreateInfoLabel("Mã số thuế: ", "Booking.MST", new Thickness(0, 5, 0, 5)));
            invoiceLayout.Children.Add(CreateInfoLabel("Địa chỉ: ", "Booking.DiaChi", new Thickness(0, 5, 0, 5)));
            infoLayout.Children.Add(invoiceLayout);

            scrollView.Content = infoLayout;
            root.Children.Add(scrollView);

            // Ticket list
            var listView = new ListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(0, 5, 0, 0)
            };
            listView.SetBinding(VisualElement.IsVisibleProperty, "IsDanhSachVe");
            listView.ItemSelected += ListView_ItemSelected;
            listView.ItemTapped += ListView_ItemTapped;
            listView.SetBinding(ListView.ItemsSourceProperty, "DSVeBan");
            listView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            root.Children.Add(listView);

            Content = root;
        }

        /// <summary>
        /// Looks the key up in the application resources and casts it to T.
        /// </summary>
        private static T FindResource<T>(string key)
        {
            var value = Application.Current.Resources[key];
            // An OnPlatform resource resolves to the value of its first entry whose platform list
            // includes Android, whatever device is running. Any other resource is cast directly.
            // LINQ First throws if no entry names Android.
            return value is OnPlatform<T> onPlatform ? (T)onPlatform.Platforms.First(p => p.Platform.Contains(Device.Android)).Value : (T)value;
        }

        private static StackLayout CreateTab(string text, string commandPath)
        {
            var tab = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Both tabs pass the same fixed parameter, so their commands differ only by the
            // command path bound below.
            var tap = new TapGestureRecognizer
            {
                CommandParameter = "gadi",
                NumberOfTapsRequired = 1
            };
            // The path resolves against the inherited BindingContext, so the tab does nothing
            // until that context exposes the command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            tab.GestureRecognizers.Add(tap);
            tab.Children.Add(new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = FindResource<Style>("MedBold"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            });
            return tab;
        }

        private static BoxView CreateTabIndicator(string visibilityPath)
        {
            var indicator = new BoxView { Color = PrimaryColor };
            indicator.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            // Three units tall, matching the 3-unit second row of the tab grid that holds the
            // indicator.
            indicator.HeightRequest = 3;
            indicator.VerticalOptions = LayoutOptions.End;
            indicator.HorizontalOptions = LayoutOptions.FillAndExpand;
            return indicator;
        }

        private static StackLayout CreateSectionHeader(string icon, string title)
        {
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            header.Children.Add(new Image
            {
                Source = icon,
                Margin = new Thickness(5),
                Aspect = Aspect.AspectFit,
                WidthRequest = 30
            });
            header.Children.Add(new Label
            {
                Margin = new Thickness(0),
                FontSize = 22,
                Style = FindResource<Style>("MedBold"),
                Text = title,
                TextColor = PrimaryColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.End
            });
            return header;
        }

        /// <summary>
        /// A 2-unit blue rule under a section header, with 10 units of space before the first
        /// field.
        /// </summary>
        private static BoxView CreateSectionDivider()
        {
            return new BoxView
            {
                HeightRequest = 2,
                Margin = new Thickness(0, 5, 0, 10),
                Color = PrimaryColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private static Label CreateInfoLabel(string caption, string path, Thickness margin, string stringFormat = null, Style captionStyle = null)
        {
            var captionSpan = new Span { Text = caption };
            if (captionStyle != null)
            {
                // Without a style the caption span falls back to the label's MedReg style set
                // below, so passing MedReg for the phone number gives the same look.
                captionSpan.Style = captionStyle;
            }
            var valueSpan = new Span { FontAttributes = FontAttributes.Bold };
            // A null stringFormat shows the bound value's plain text. With the sale-time format,
            // the bound time is shown after a leading space, hours and minutes first and then day,
            // month and year.
            valueSpan.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(captionSpan);
            formattedText.Spans.Add(valueSpan);

            return new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = margin,
                Style = FindResource<Style>("MedReg"),
                FormattedText = formattedText
            };
        }
    }
}
