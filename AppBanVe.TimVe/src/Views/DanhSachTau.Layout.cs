/*
 * Builds the train list page in code; its values and taps come from string bindings.
 */
using FFImageLoading.Forms;
using Prism.Behaviors;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Views
{
    public partial class DanhSachTau : ContentPage
    {
        private ContentPage cov;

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

            var backButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            Grid.SetColumn(backButton, 0);
            Grid.SetRow(backButton, 0);
            var tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "GoBackCommand");
            backButton.GestureRecognizers.Add(tapGestureRecognizer);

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
            backButton.Children.Add(label);
            grid.Children.Add(backButton);

            var titleBox = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(titleBox, 1);
            Grid.SetRow(titleBox, 0);
            var titleLabel = new Label
            {
                Style = (Style)Application.Current.Resources["LargeBold"],
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };
            titleLabel.SetBinding(Label.TextProperty, "TieuDeText");
            titleBox.Children.Add(titleLabel);
            grid.Children.Add(titleBox);
            stackLayout.Children.Add(grid);

            // Day selector
            var dateBar = new Grid
            {
                Margin = new Thickness(0, 0, 0, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            dateBar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            dateBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            dateBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var prevDayButton = new Label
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
            Grid.SetColumn(prevDayButton, 0);
            Grid.SetRow(prevDayButton, 0);
            prevDayButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledGiam");
            prevDayButton.SetBinding(VisualElement.OpacityProperty, "OpacityGiam");
            var prevDayButtonTap = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "giam" };
            prevDayButtonTap.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            prevDayButton.GestureRecognizers.Add(prevDayButtonTap);
            dateBar.Children.Add(prevDayButton);

            var prevDayBox = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(prevDayBox, 0);
            Grid.SetColumn(prevDayBox, 1);
            prevDayBox.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledGiam");
            prevDayBox.SetBinding(VisualElement.OpacityProperty, "OpacityGiam");
            var prevDayLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SmallLight"]
            };
            var formattedString = new FormattedString();
            var span = new Span();
            span.SetBinding(Span.TextProperty, "PreDate.DayofWeekText");
            formattedString.Spans.Add(span);
            formattedString.Spans.Add(new Span { Text = "\n" });
            var prevDateSpan = new Span();
            prevDateSpan.SetBinding(Span.TextProperty, new Binding("PreDate.Date", stringFormat: " {0:dd/MM/yyyy}"));
            formattedString.Spans.Add(prevDateSpan);
            prevDayLabel.FormattedText = formattedString;
            var prevDayLabelTap = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "giam" };
            prevDayLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            prevDayLabel.GestureRecognizers.Add(prevDayLabelTap);
            prevDayBox.Children.Add(prevDayLabel);
            dateBar.Children.Add(prevDayBox);

            var currentDayBox = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(currentDayBox, 0);
            Grid.SetColumn(currentDayBox, 2);
            var currentDayLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SmallBold"]
            };
            var currentDayText = new FormattedString();
            var currentWeekdaySpan = new Span();
            currentWeekdaySpan.SetBinding(Span.TextProperty, "CurrentDate.DayofWeekText");
            currentDayText.Spans.Add(currentWeekdaySpan);
            currentDayText.Spans.Add(new Span { Text = "\n" });
            var currentDateSpan = new Span();
            currentDateSpan.SetBinding(Span.TextProperty, new Binding("CurrentDate.Date", stringFormat: " {0:dd/MM/yyyy}"));
            currentDayText.Spans.Add(currentDateSpan);
            currentDayLabel.FormattedText = currentDayText;
            currentDayBox.Children.Add(currentDayLabel);
            dateBar.Children.Add(currentDayBox);

            var nextDayBox = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nextDayBox, 0);
            Grid.SetColumn(nextDayBox, 3);
            nextDayBox.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledTang");
            var nextDayLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["SmallLight"]
            };
            var nextDayText = new FormattedString();
            var nextWeekdaySpan = new Span();
            nextWeekdaySpan.SetBinding(Span.TextProperty, "NextDate.DayofWeekText");
            nextDayText.Spans.Add(nextWeekdaySpan);
            nextDayText.Spans.Add(new Span { Text = "\n" });
            var nextDateSpan = new Span();
            nextDateSpan.SetBinding(Span.TextProperty, new Binding("NextDate.Date", stringFormat: " {0:dd/MM/yyyy}"));
            nextDayText.Spans.Add(nextDateSpan);
            nextDayLabel.FormattedText = nextDayText;
            var nextDayLabelTap = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "tang" };
            nextDayLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            nextDayLabel.GestureRecognizers.Add(nextDayLabelTap);
            nextDayBox.Children.Add(nextDayLabel);
            dateBar.Children.Add(nextDayBox);

            var nextDayButton = new Label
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
            Grid.SetColumn(nextDayButton, 4);
            Grid.SetRow(nextDayButton, 0);
            nextDayButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabledTang");
            nextDayButton.SetBinding(VisualElement.OpacityProperty, "OpacityTang");
            var nextDayButtonTap = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "tang" };
            nextDayButtonTap.SetBinding(TapGestureRecognizer.CommandProperty, "ThayDoiNgayDiCommand");
            nextDayButton.GestureRecognizers.Add(nextDayButtonTap);
            dateBar.Children.Add(nextDayButton);
            stackLayout.Children.Add(dateBar);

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
            var sortBarContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5, 10, 5),
                BackgroundColor = Color.White
            };
            var sortGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            sortGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            sortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var choConSort = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(choConSort, 0);
            Grid.SetColumn(choConSort, 0);
            Grid.SetColumnSpan(choConSort, 2);
            var choConSortTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            choConSortTap.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepChoConCommand");
            choConSort.GestureRecognizers.Add(choConSortTap);
            var choConSortLabel = new Label
            {
                Text = "Chỗ còn",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            choConSortLabel.SetBinding(VisualElement.OpacityProperty, "ChoConOrder.Opacity");
            choConSort.Children.Add(choConSortLabel);
            var image = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10
            };
            image.SetBinding(Image.SourceProperty, "ChoConOrder.Icon");
            image.SetBinding(VisualElement.IsVisibleProperty, "ChoConOrder.IsActive");
            image.SetBinding(VisualElement.OpacityProperty, "ChoConOrder.Opacity");
            choConSort.Children.Add(image);
            sortGrid.Children.Add(choConSort);

            var choConDivider = new BoxView
            {
                Color = separatorGray,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(choConDivider, 0);
            Grid.SetColumn(choConDivider, 2);
            sortGrid.Children.Add(choConDivider);

            var gioDiSort = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(gioDiSort, 0);
            Grid.SetColumn(gioDiSort, 3);
            var gioDiSortTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            gioDiSortTap.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepGioDiCommand");
            gioDiSort.GestureRecognizers.Add(gioDiSortTap);
            var gioDiSortLabel = new Label
            {
                Text = "Giờ đi",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            gioDiSortLabel.SetBinding(VisualElement.OpacityProperty, "GioDiOrder.Opacity");
            gioDiSort.Children.Add(gioDiSortLabel);
            var gioDiSortIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10
            };
            gioDiSortIcon.SetBinding(Image.SourceProperty, "GioDiOrder.Icon");
            gioDiSortIcon.SetBinding(VisualElement.IsVisibleProperty, "GioDiOrder.IsActive");
            gioDiSortIcon.SetBinding(VisualElement.OpacityProperty, "GioDiOrder.Opacity");
            gioDiSort.Children.Add(gioDiSortIcon);
            sortGrid.Children.Add(gioDiSort);

            var gioDiDivider = new BoxView
            {
                Color = separatorGray,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(gioDiDivider, 0);
            Grid.SetColumn(gioDiDivider, 4);
            sortGrid.Children.Add(gioDiDivider);

            var thoiGianSort = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(thoiGianSort, 0);
            Grid.SetColumn(thoiGianSort, 5);
            var thoiGianSortTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            thoiGianSortTap.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepThoiGianCommand");
            thoiGianSort.GestureRecognizers.Add(thoiGianSortTap);
            var thoiGianSortLabel = new Label
            {
                Text = "Thời gian chạy",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            thoiGianSortLabel.SetBinding(VisualElement.OpacityProperty, "ThoiGianOrder.Opacity");
            thoiGianSort.Children.Add(thoiGianSortLabel);
            var thoiGianSortIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 10
            };
            thoiGianSortIcon.SetBinding(Image.SourceProperty, "ThoiGianOrder.Icon");
            thoiGianSortIcon.SetBinding(VisualElement.IsVisibleProperty, "ThoiGianOrder.IsActive");
            thoiGianSortIcon.SetBinding(VisualElement.OpacityProperty, "ThoiGianOrder.Opacity");
            thoiGianSort.Children.Add(thoiGianSortIcon);
            sortGrid.Children.Add(thoiGianSort);

            var thoiGianDivider = new BoxView
            {
                Color = separatorGray,
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(thoiGianDivider, 0);
            Grid.SetColumn(thoiGianDivider, 6);
            sortGrid.Children.Add(thoiGianDivider);

            var gioDenSort = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(gioDenSort, 0);
            Grid.SetColumn(gioDenSort, 7);
            Grid.SetColumnSpan(gioDenSort, 2);
            var gioDenSortTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            gioDenSortTap.SetBinding(TapGestureRecognizer.CommandProperty, "SapXepGioDenCommand");
            gioDenSort.GestureRecognizers.Add(gioDenSortTap);
            var gioDenSortLabel = new Label
            {
                Text = "Giờ đến",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["MicroBold"],
                FontSize = 11
            };
            gioDenSortLabel.SetBinding(VisualElement.OpacityProperty, "GioDenOrder.Opacity");
            gioDenSort.Children.Add(gioDenSortLabel);
            var gioDenSortIcon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 10, 0),
                HeightRequest = 10
            };
            gioDenSortIcon.SetBinding(Image.SourceProperty, "GioDenOrder.Icon");
            gioDenSortIcon.SetBinding(VisualElement.IsVisibleProperty, "GioDenOrder.IsActive");
            gioDenSortIcon.SetBinding(VisualElement.OpacityProperty, "GioDenOrder.Opacity");
            gioDenSort.Children.Add(gioDenSortIcon);
            sortGrid.Children.Add(gioDenSort);

            sortBarContent.Children.Add(sortGrid);
            frame.Content = sortBarContent;
            stackLayout.Children.Add(frame);

            // Empty list notice
            var emptyState = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 150, 10, 5)
            };
            emptyState.SetBinding(VisualElement.IsVisibleProperty, "IsNotShowDanhSach");
            var emptyStateImage = new Image
            {
                Source = "train_transparent",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 80,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(emptyStateImage, 0);
            Grid.SetColumn(emptyStateImage, 0);
            Grid.SetRowSpan(emptyStateImage, 3);
            emptyState.Children.Add(emptyStateImage);
            var emptyStateLabel = new Label
            {
                Style = (Style)Application.Current.Resources["MedReg"],
                TextColor = blue,
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent,
                Text = "Không có chuyến tàu nào."
            };
            emptyState.Children.Add(emptyStateLabel);
            stackLayout.Children.Add(emptyState);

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
            var loadingIndicator = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            var cachedImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 30,
                WidthRequest = 30
            };
            cachedImage.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_startup"));
            loadingIndicator.Children.Add(cachedImage);
            stackLayout.Children.Add(loadingIndicator);

            Content = stackLayout;
        }
    }
}
