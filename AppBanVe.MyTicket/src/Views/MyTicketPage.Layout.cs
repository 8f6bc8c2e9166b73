/*
 * Builds the ticket-list page in code: a header, three command-bound tabs and a bound booking
 * list.
 */
using AppBanVe.MyTicket.ViewModels;
using Infra.Common.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Views
{
    public partial class MyTicketPage : ChildContentPage
    {
        /// <summary>
        /// Indicators under the first two tabs also span the separator column to their right.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("cov", this);
            if (StyleId == null)
            {
                StyleId = "cov";
            }
            cov = this;

            var primaryColor = Color.FromHex("#2FA4E7");
            var lightGray = Color.FromHex("#F0F0F0");
            var separatorColor = Color.FromHex("#CCD0D4");

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            BackgroundColor = primaryColor;

            var rootLayout = new StackLayout
            {
                BackgroundColor = lightGray,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, -35),
                Padding = new Thickness(0, 0, 0, 35)
            };

            // Header
            var headerLayout = new StackLayout
            {
                Padding = new Thickness(0, 5, 0, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = primaryColor,
                Spacing = 0
            };
            var headerLabel = new Label
            {
                Style = (Style)Application.Current.Resources["LargeBold"],
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Text = "Danh sách đơn bán vé"
            };
            headerLayout.Children.Add(headerLabel);
            rootLayout.Children.Add(headerLayout);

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
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(40) },
                    new RowDefinition { Height = new GridLength(3) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(1) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(1) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            StackLayout CreateTab(int column, string commandPath, string textPath)
            {
                var tab = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(tab, 0);
                Grid.SetColumn(tab, column);

                var tap = new TapGestureRecognizer
                {
                    CommandParameter = "gadi",
                    NumberOfTapsRequired = 1
                };
                tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                tab.GestureRecognizers.Add(tap);

                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)Application.Current.Resources["MedBold"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                label.SetBinding(Label.TextProperty, textPath);
                tab.Children.Add(label);
                return tab;
            }

            BoxView CreateSeparator(int column)
            {
                var separator = new BoxView
                {
                    Color = separatorColor,
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0)
                };
                Grid.SetRow(separator, 0);
                Grid.SetColumn(separator, column);
                return separator;
            }

            BoxView CreateIndicator(int column, int columnSpan, string visiblePath)
            {
                var indicator = new BoxView
                {
                    Color = primaryColor,
                    HeightRequest = 3,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                indicator.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
                Grid.SetRow(indicator, 1);
                Grid.SetColumn(indicator, column);
                Grid.SetColumnSpan(indicator, columnSpan);
                return indicator;
            }

            tabGrid.Children.Add(CreateTab(0, "TapAllCommand", "BookingCodeAll.Text"));
            tabGrid.Children.Add(CreateTab(2, "TapVeChuaThanhToanCommand", "BookingCodeChuaTT.Text"));
            tabGrid.Children.Add(CreateTab(4, "TapVeChuaDiCommand", "BookingCodeChuaDi.Text"));
            tabGrid.Children.Add(CreateSeparator(1));
            tabGrid.Children.Add(CreateSeparator(3));
            tabGrid.Children.Add(CreateIndicator(0, 2, "BookingCodeAll.IsActive"));
            tabGrid.Children.Add(CreateIndicator(2, 2, "BookingCodeChuaTT.IsActive"));
            tabGrid.Children.Add(CreateIndicator(4, 1, "BookingCodeChuaDi.IsActive"));
            tabLayout.Children.Add(tabGrid);

            var tabBottomLine = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                Color = lightGray,
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tabLayout.Children.Add(tabBottomLine);
            rootLayout.Children.Add(tabLayout);

            // Content
            var scrollView = new ScrollView
            {
                Margin = new Thickness(0, 0, 0, 5)
            };
            var scrollContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Margin = new Thickness(0),
                BackgroundColor = lightGray
            };

            var emptyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 150, 10, 5)
            };
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNotShowDanhSach");

            var emptyImage = new Image
            {
                Source = "chua_co_ve",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 150,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(emptyImage, 0);
            Grid.SetColumn(emptyImage, 0);
            Grid.SetRowSpan(emptyImage, 3);
            emptyLayout.Children.Add(emptyImage);

            var emptyLabel = new Label
            {
                Style = (Style)Application.Current.Resources["MedReg"],
                TextColor = primaryColor,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            emptyLabel.SetBinding(Label.TextProperty, "ThongBaoText");
            emptyLayout.Children.Add(emptyLabel);
            scrollContent.Children.Add(emptyLayout);

            var bookingList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = lightGray
            };
            bookingList.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachBooking");

            var bookingTemplate = new DataTemplate();
            var templateLoader = new BookingTemplateLoader
            {
                parentValues = new object[] { bookingTemplate, bookingList, scrollContent, scrollView, rootLayout, this },
                root = this
            };
            ((IDataTemplate)bookingTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(bookingList, bookingTemplate);
            scrollContent.Children.Add(bookingList);

            scrollView.Content = scrollContent;
            rootLayout.Children.Add(scrollView);

            Content = rootLayout;
        }
    }
}
