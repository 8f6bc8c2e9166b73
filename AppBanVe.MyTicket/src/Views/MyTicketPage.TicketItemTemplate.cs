/*
 * Builds, in code rather than XAML, the visual tree for one ticket row: a StackLayout that wraps a
 * three-column, five-row Grid whose labels, spans and images are bound to properties of the row's
 * item. GetStaticResource supplies the named styles and the font family, looking in the page's
 * resources first and then the application's. A tap anywhere on the row sends the item itself to a
 * command found through cov's BindingContext. Download state is shown by views bound to
 * IsDownloadedPDF and IsNotDownloadedPDF, so what appears depends on the item keeping those two
 * flags opposite.
 */
using FFImageLoading.Forms;
using Infra.Common.Views;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Views
{
    public partial class MyTicketPage : ChildContentPage
    {
        /// <summary>
        /// Shared by downloadedLabel and downloadIcon so both link-coloured parts match; being
        /// static readonly, one value serves every row built.
        /// </summary>
        private static readonly Color LinkColor = Color.FromHex("#1993D9");

        /// <summary>
        /// Page resources are checked before application resources, so a key defined in both
        /// resolves to the page's value; a key found in neither gives null, which the (Style) casts
        /// below pass on as a null Style.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // Resources is null-checked before TryGetValue so a page without its own dictionary
            // falls through to the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The null-conditional keeps a missing Application.Current from throwing; the lookup
            // then simply yields null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Each call builds a new, independent tree. Every binding except the tap command's has no
        /// source, so it resolves against whatever item becomes the row's BindingContext.
        /// </summary>
        private object LoadTicketItemTemplate()
        {
            var root = new StackLayout
            {
                Margin = new Thickness(0),
                Spacing = 0
            };

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The explicit source makes this path resolve from cov's BindingContext rather than
            // from the row item; without it the command would be looked up on the item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapVeDienTuCommand", source: cov));
            // The "." path passes the row item itself as the command parameter, so the command
            // knows which ticket was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            root.GestureRecognizers.Add(tap);

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 5)
            };
            // Row 0 is one unit tall and holds only the separator; rows 1 to 3 carry the ticket
            // details; row 4 holds only refundedLabel.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 is a fixed 40 units for the icon, column 1 takes the remaining width, and
            // column 2 sizes to the right-hand content.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var separator = new BoxView
            {
                Color = Color.FromHex("#F0F0F0"),
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 0);
            Grid.SetColumn(separator, 0);
            // Spanning all three columns makes the separator a full-width line above the details.
            Grid.SetColumnSpan(separator, 3);
            grid.Children.Add(separator);

            var icon = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5),
                Aspect = Aspect.AspectFill
            };
            icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
            Grid.SetRow(icon, 1);
            Grid.SetColumn(icon, 0);
            // The icon fills column 0 across rows 1 to 3, and AspectFill crops the image to fill
            // that cell.
            Grid.SetRowSpan(icon, 3);
            grid.Children.Add(icon);

            var nameLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetStaticResource("MedReg")
            };
            Grid.SetRow(nameLabel, 1);
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("HoTen"));
            grid.Children.Add(nameLabel);

            var categoryLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetStaticResource("MedLight"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(categoryLabel, 2);
            Grid.SetColumn(categoryLabel, 1);
            categoryLabel.SetBinding(Label.TextProperty, new Binding("DoiTuongText"));
            grid.Children.Add(categoryLabel);

            var documentLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetStaticResource("MedReg")
            };
            Grid.SetRow(documentLabel, 3);
            Grid.SetColumn(documentLabel, 1);
            documentLabel.SetBinding(Label.TextProperty, new Binding("GiayTo"));
            grid.Children.Add(documentLabel);

            // seatPanel occupies row 1, column 2, and holds the seat label followed by ticketPanel
            // on the same line.
            var seatPanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0
            };
            Grid.SetRow(seatPanel, 1);
            Grid.SetColumn(seatPanel, 2);

            var seatLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetStaticResource("MedReg")
            };
            // The fixed and bound spans join into one string; for example ToaSo "3" and ChoSo "12"
            // display as "Toa 3 chỗ 12".
            var seatText = new FormattedString();
            seatText.Spans.Add(new Span { Text = "Toa " });
            var carriageSpan = new Span();
            carriageSpan.SetBinding(Span.TextProperty, new Binding("ToaSo"));
            seatText.Spans.Add(carriageSpan);
            seatText.Spans.Add(new Span { Text = " chỗ " });
            var seatSpan = new Span();
            seatSpan.SetBinding(Span.TextProperty, new Binding("ChoSo"));
            seatText.Spans.Add(seatSpan);
            seatLabel.FormattedText = seatText;
            seatPanel.Children.Add(seatLabel);

            var ticketPanel = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(2, 0, 0, 0)
            };
            // When IsShowIconTicket is false the whole panel is hidden, which hides every download
            // indicator below regardless of its own flag.
            ticketPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowIconTicket"));

            var slashLabel = new Label
            {
                Style = (Style)GetStaticResource("MedReg"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                Text = " / "
            };
            ticketPanel.Children.Add(slashLabel);

            var downloadedLabel = new Label
            {
                Style = (Style)GetStaticResource("MedReg"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = LinkColor
            };
            // downloadedLabel and notDownloadedLabel show the same TaiVeText in different colours;
            // if both flags are true both texts appear, and if both are false neither does.
            downloadedLabel.SetBinding(Label.TextProperty, new Binding("TaiVeText"));
            downloadedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloadedPDF"));
            ticketPanel.Children.Add(downloadedLabel);

            var notDownloadedLabel = new Label
            {
                Style = (Style)GetStaticResource("MedReg"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Color.Red
            };
            notDownloadedLabel.SetBinding(Label.TextProperty, new Binding("TaiVeText"));
            notDownloadedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotDownloadedPDF"));
            ticketPanel.Children.Add(notDownloadedLabel);

            // downloadIcon shares IsNotDownloadedPDF with notDownloadedLabel, and its FontFamily
            // resource must be an OnPlatform<string> for the casts to succeed.
            var downloadIcon = new Label
            {
                Text = "\uF56D",
                Margin = new Thickness(3, 0, 0, 0),
                FontSize = 18,
                FontFamily = (string)(OnPlatform<string>)GetStaticResource("FontAwesomeSolid"),
                TextColor = LinkColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            downloadIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotDownloadedPDF"));
            ticketPanel.Children.Add(downloadIcon);

            var ticketIcon = new Image
            {
                Source = "ticket_menu",
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 16,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(3, 0, 0, 0)
            };
            // ticketIcon shares IsDownloadedPDF with downloadedLabel, pairing the two in the
            // downloaded state.
            ticketIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloadedPDF"));
            ticketPanel.Children.Add(ticketIcon);

            var progressImage = new CachedImage
            {
                Source = "ic_startup",
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 16,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(3, 0, 0, 0)
            };
            // IsShowProgressBar is independent of the download flags, so this image can appear
            // alongside either state.
            progressImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowProgressBar"));
            ticketPanel.Children.Add(progressImage);

            // Adding ticketPanel after seatLabel places it to the right of the seat text inside
            // seatPanel.
            seatPanel.Children.Add(ticketPanel);
            grid.Children.Add(seatPanel);

            var seatTypeLabel = new Label
            {
                Style = (Style)GetStaticResource("MedLight"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            // The seat type sits in row 2, column 2, opposite categoryLabel.
            Grid.SetRow(seatTypeLabel, 2);
            Grid.SetColumn(seatTypeLabel, 2);
            seatTypeLabel.SetBinding(Label.TextProperty, new Binding("TenLoaiCho"));
            grid.Children.Add(seatTypeLabel);

            var pricePanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(0)
            };
            // The price panel sits in row 3, column 2, opposite documentLabel.
            Grid.SetRow(pricePanel, 3);
            Grid.SetColumn(pricePanel, 2);

            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(0, 0, 0, 0)
            };
            // For example, GiaVeText "500.000" and TienThuText "450.000" display as a
            // struck-through "500.000", two spaces, then "450.000" in the paid colour.
            var priceText = new FormattedString();
            var originalPriceSpan = new Span
            {
                Style = (Style)GetStaticResource("MedLight"),
                TextDecorations = TextDecorations.Strikethrough
            };
            originalPriceSpan.SetBinding(Span.TextProperty, new Binding("GiaVeText"));
            priceText.Spans.Add(originalPriceSpan);
            priceText.Spans.Add(new Span { Text = "  " });
            var paidPriceSpan = new Span
            {
                Style = (Style)GetStaticResource("MedLight"),
                TextColor = Color.FromHex("#7588E2")
            };
            paidPriceSpan.SetBinding(Span.TextProperty, new Binding("TienThuText"));
            priceText.Spans.Add(paidPriceSpan);
            priceLabel.FormattedText = priceText;
            pricePanel.Children.Add(priceLabel);
            grid.Children.Add(pricePanel);

            var refundedLabel = new Label
            {
                Text = "Vé đã trả lại",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)GetStaticResource("MedReg"),
                TextColor = Color.Red
            };
            // Starting at column 1 and spanning two columns keeps the message clear of the icon
            // column while using the rest of the row's width.
            Grid.SetRow(refundedLabel, 4);
            Grid.SetColumn(refundedLabel, 1);
            Grid.SetColumnSpan(refundedLabel, 2);
            // This label is row 4's only child, so while IsShowMesageTraVe is false the Auto row
            // has no visible content to give it height.
            refundedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowMesageTraVe"));
            grid.Children.Add(refundedLabel);

            // The grid is root's only child, so the tap recognizer on root covers the whole ticket
            // row.
            root.Children.Add(grid);
            return root;
        }
    }
}
