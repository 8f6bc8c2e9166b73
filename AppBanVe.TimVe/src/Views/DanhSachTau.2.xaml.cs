using FFImageLoading.Forms;
using Prism.Behaviors;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Views
{
    public partial class DanhSachTau : ContentPage
    {
        private ContentPage cov;

        /// <summary>
        /// Builds the page in code; bound names must match the view model's properties.
        /// </summary>
        private void InitializeComponent()
        {
            var blue = Color.FromRgb(47, 164, 231);
            var lightGray = Color.FromRgb(243, 241, 244);
            var arrowGray = Color.FromRgb(152, 152, 152);
            var separatorGray = Color.FromRgb(204, 208, 212);

            cov = this;
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = blue;

            var stackLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = lightGray,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, -35),
                Padding = new Thickness(0, 0, 0, 35)
            };

            // Header bar
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = blue
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });

            var stackLayout1 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            Grid.SetColumn(stackLayout1, 0);
            Grid.SetRow(stackLayout1, 0);
            var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "GoBackCommand");
            stackLayout1.GestureRecognizers.Add(tapGestureRecognizer);

            var label = new Label
            {
                Text = "\uf053",
                FontSize = 20,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"],
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            stackLayout1.Children.Add(label);
            grid.Children.Add(stackLayout1);

            var stackLayout2 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(stackLayout2, 1);
            Grid.SetRow(stackLayout2, 0);
            var label1 = new Label
            {
                Style = (Style)Application.Current.Resources["LargeBold"],
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };
            label1.SetBinding(Label.TextProperty, "TieuDeText");
            stackLayout2.Children.Add(label1);
            grid.Children.Add(stackLayout2);
            stackLayout.Children.Add(grid);

            // Day selector
            var grid1 = new Grid
            {
                Margin = new Thickness(0, 0, 0, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            grid1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var label2 = new Label
            {
                Text = "\uf053",
                FontSize = 18,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"],
                TextColor = arrowGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(5)
            };
            Grid.SetColumn(label2, 0);
            Grid.SetRow(label2, 0);
            label2.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledGiam");
            label2.SetBinding(VisualElement.OpacityProperty, "OpacityGiam");
            var tapGestureRecognizer1 = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "giam" };
            tapGestureRecognizer1.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            label2.GestureRecognizers.Add(tapGestureRecognizer1);
            grid1.Children.Add(label2);

            var stackLayout3 = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(stackLayout3, 0);
            Grid.SetColumn(stackLayout3, 1);
            stackLayout3.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledGiam");
            stackLayout3.SetBinding(VisualElement.OpacityProperty, "OpacityGiam");
            var label3 = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SmallLight"]
            };
            var formattedString = new FormattedString();
            var span = new Span();
            span.SetBinding(Span.TextProperty, "PreDate.DayofWeekText");
            formattedString.Spans.Add(span);
            formattedString.Spans.Add(new Span { Text = "\n" });
            var span1 = new Span();
            span1.SetBinding(Span.TextProperty, new Binding("PreDate.Date", stringFormat: " {0:dd/MM/yyyy}"));
            formattedString.Spans.Add(span1);
            label3.FormattedText = formattedString;
            var tapGestureRecognizer2 = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "giam" };
            tapGestureRecognizer2.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            label3.GestureRecognizers.Add(tapGestureRecognizer2);
            stackLayout3.Children.Add(label3);
            grid1.Children.Add(stackLayout3);

            var stackLayout4 = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(stackLayout4, 0);
            Grid.SetColumn(stackLayout4, 2);
            var label4 = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SmallBold"]
            };
            var formattedString1 = new FormattedString();
            var span2 = new Span();
            span2.SetBinding(Span.TextProperty, "CurrentDate.DayofWeekText");
            formattedString1.Spans.Add(span2);
            formattedString1.Spans.Add(new Span { Text = "\n" });
            var span3 = new Span();
            span3.SetBinding(Span.TextProperty, new Binding("CurrentDate.Date", stringFormat: " {0:dd/MM/yyyy}"));
            formattedString1.Spans.Add(span3);
            label4.FormattedText = formattedString1;
            stackLayout4.Children.Add(label4);
            grid1.Children.Add(stackLayout4);

            var stackLayout5 = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(stackLayout5, 0);
            Grid.SetColumn(stackLayout5, 3);
            stackLayout5.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledTang");
            var label5 = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SmallLight"]
            };
            var formattedString2 = new FormattedString();
            var span4 = new Span();
            span4.SetBinding(Span.TextProperty, "NextDate.DayofWeekText");
            formattedString2.Spans.Add(span4);
            formattedString2.Spans.Add(new Span { Text = "\n" });
            var span5 = new Span();
            span5.SetBinding(Span.TextProperty, new Binding("NextDate.Date", stringFormat: " {0:dd/MM/yyyy}"));
            formattedString2.Spans.Add(span5);
            label5.FormattedText = formattedString2;
            var tapGestureRecognizer3 = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "tang" };
            tapGestureRecognizer3.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            label5.GestureRecognizers.Add(tapGestureRecognizer3);
            stackLayout5.Children.Add(label5);
            grid1.Children.Add(stackLayout5);

            var label6 = new Label
            {
                Text = "\uf054",
                FontSize = 18,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["FontAwesomeSolid"],
                TextColor = arrowGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(5)
            };
            Grid.SetColumn(label6, 4);
            Grid.SetRow(label6, 0);
            label6.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledTang");
            label6.SetBinding(VisualElement.OpacityProperty, "OpacityTang");
            var tapGestureRecognizer4 = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "tang" };
            tapGestureRecognizer4.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            label6.GestureRecognizers.Add(tapGestureRecognizer4);
            grid1.Children.Add(label6);
            stackLayout.Children.Add(grid1);

            var boxView = new BoxView
            {
                Color = separatorGray,
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackLayout.Children.Add(boxView);

            // Sort bar
            var frame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0
            };
            var stackLayout6 = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5, 10, 5),
                BackgroundColor = Color.White
            };
            var grid2 = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            grid2.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var stackLayout7 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(stackLayout7, 0);
            Grid.SetColumn(stackLayout7, 0);
            Grid.SetColumnSpan(stackLayout7, 2);
            var tapGestureRecognizer5 = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer5.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepChoConCommand");
            stackLayout7.GestureRecognizers.Add(tapGestureRecognizer5);
            var label7 = new Label
            {
                Text = "Chỗ còn",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            label7.SetBinding(VisualElement.OpacityProperty, "ChoConOrder.Opacity");
            stackLayout7.Children.Add(label7);
            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10
            };
            image.SetBinding(Image.SourceProperty, "ChoConOrder.Icon");
            image.SetBinding(VisualElement.IsVisibleProperty, "ChoConOrder.IsActive");
            image.SetBinding(VisualElement.OpacityProperty, "ChoConOrder.Opacity");
            stackLayout7.Children.Add(image);
            grid2.Children.Add(stackLayout7);

            var boxView1 = new BoxView
            {
                Color = separatorGray,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(boxView1, 0);
            Grid.SetColumn(boxView1, 2);
            grid2.Children.Add(boxView1);

            var stackLayout8 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(stackLayout8, 0);
            Grid.SetColumn(stackLayout8, 3);
            var tapGestureRecognizer6 = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer6.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepGioDiCommand");
            stackLayout8.GestureRecognizers.Add(tapGestureRecognizer6);
            var label8 = new Label
            {
                Text = "Giờ đi",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            label8.SetBinding(VisualElement.OpacityProperty, "GioDiOrder.Opacity");
            stackLayout8.Children.Add(label8);
            var image1 = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10
            };
            image1.SetBinding(Image.SourceProperty, "GioDiOrder.Icon");
            image1.SetBinding(VisualElement.IsVisibleProperty, "GioDiOrder.IsActive");
            image1.SetBinding(VisualElement.OpacityProperty, "GioDiOrder.Opacity");
            stackLayout8.Children.Add(image1);
            grid2.Children.Add(stackLayout8);

            var boxView2 = new BoxView
            {
                Color = separatorGray,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(boxView2, 0);
            Grid.SetColumn(boxView2, 4);
            grid2.Children.Add(boxView2);

            var stackLayout9 = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(stackLayout9, 0);
            Grid.SetColumn(stackLayout9, 5);
            var tapGestureRecognizer7 = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer7.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepThoiGianCommand");
            stackLayout9.GestureRecognizers.Add(tapGestureRecognizer7);
            var label9 = new Label
            {
                Text = "Thời gian chạy",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            label9.SetBinding(VisualElement.OpacityProperty, "ThoiGianOrder.Opacity");
            stackLayout9.Children.Add(label9);
            var image2 = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10
            };
            image2.SetBinding(Image.SourceProperty, "ThoiGianOrder.Icon");
            image2.SetBinding(VisualElement.IsVisibleProperty, "ThoiGianOrder.IsActive");
            image2.SetBinding(VisualElement.OpacityProperty, "ThoiGianOrder.Opacity");
            stackLayout9.Children.Add(image2);
            grid2.Children.Add(stackLayout9);

            var boxView3 = new BoxView
            {
                Color = separatorGray,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(boxView3, 0);
            Grid.SetColumn(boxView3, 6);
            grid2.Children.Add(boxView3);

            var stackLayout10 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(stackLayout10, 0);
            Grid.SetColumn(stackLayout10, 7);
            Grid.SetColumnSpan(stackLayout10, 2);
            var tapGestureRecognizer8 = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer8.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepGioDenCommand");
            stackLayout10.GestureRecognizers.Add(tapGestureRecognizer8);
            var label10 = new Label
            {
                Text = "Giờ đến",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            label10.SetBinding(VisualElement.OpacityProperty, "GioDenOrder.Opacity");
            stackLayout10.Children.Add(label10);
            var image3 = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 10, 0),
                HeightRequest = 10
            };
            image3.SetBinding(Image.SourceProperty, "GioDenOrder.Icon");
            image3.SetBinding(VisualElement.IsVisibleProperty, "GioDenOrder.IsActive");
            image3.SetBinding(VisualElement.OpacityProperty, "GioDenOrder.Opacity");
            stackLayout10.Children.Add(image3);
            grid2.Children.Add(stackLayout10);

            stackLayout6.Children.Add(grid2);
            frame.Content = stackLayout6;
            stackLayout.Children.Add(frame);

            // Empty list notice
            var stackLayout11 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 150, 10, 5)
            };
            stackLayout11.SetBinding(VisualElement.IsVisibleProperty, "IsNotShowDanhSach");
            var image4 = new Image
            {
                Source = "train_transparent",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 80,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(image4, 0);
            Grid.SetColumn(image4, 0);
            Grid.SetRowSpan(image4, 3);
            stackLayout11.Children.Add(image4);
            var label11 = new Label
            {
                Style = (Style)Application.Current.Resources["MedReg"],
                TextColor = blue,
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Text = "Không có chuyến tàu nào."
            };
            stackLayout11.Children.Add(label11);
            stackLayout.Children.Add(stackLayout11);

            // Train list
            var listView = new ListView
            {
                BackgroundColor = lightGray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,
                SeparatorVisibility = SeparatorVisibility.None
            };
            listView.SetBinding(VisualElement.IsVisibleProperty, "IsShowDanhSach");
            listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "DanhSachTau");
            listView.ItemTapped += ListView_ItemTapped;
            listView.ItemSelected += ListView_ItemSelected;
            var eventToCommandBehavior = new EventToCommandBehavior
            {
                EventArgsParameterPath = "Item",
                EventName = "ItemTapped"
            };
            eventToCommandBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ItemSelectedCommand");
            listView.Behaviors.Add(eventToCommandBehavior);
            listView.ItemTemplate = new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    RowSpacing = 2,
                    BackgroundColor = Color.FromRgb(210, 241, 255)
                };
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var gioDiLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)Application.Current.Resources["LargeBlack"]
                };
                gioDiLabel.SetBinding(Label.TextProperty, "GioDi");
                Grid.SetRow(gioDiLabel, 0);
                Grid.SetColumn(gioDiLabel, 0);
                itemGrid.Children.Add(gioDiLabel);

                var gioDenLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)Application.Current.Resources["LargeBlack"]
                };
                gioDenLabel.SetBinding(Label.TextProperty, "GioDen");
                Grid.SetRow(gioDenLabel, 0);
                Grid.SetColumn(gioDenLabel, 1);
                itemGrid.Children.Add(gioDenLabel);

                return new ViewCell { View = itemGrid };
            });
            // The fuller row (train code, dates, travel time, seats left, stations) is the one shown.
            listView.ItemTemplate = new DataTemplate(new TauCellTemplate().LoadDataTemplate);
            stackLayout.Children.Add(listView);

            // Loading indicator
            var stackLayout12 = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stackLayout12.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            var cachedImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 30,
                WidthRequest = 30
            };
            cachedImage.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_startup"));
            stackLayout12.Children.Add(cachedImage);
            stackLayout.Children.Add(stackLayout12);

            Content = stackLayout;
        }
    }
}
