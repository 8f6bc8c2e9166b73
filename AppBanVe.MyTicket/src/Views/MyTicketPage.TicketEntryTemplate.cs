/*
 * Builds in code the view tree for one ticket row inside a booking item on the ticket page. The
 * tree is a StackLayout wrapping a five-row, three-column Grid whose labels, images and spans bind
 * to properties of the ticket item that becomes the row's binding context. LoadDataTemplate
 * creates fresh controls on each call and returns the root. Styles, the icon font and the element
 * named "cov" are not created here. They are looked up through parentValues by FindResource and
 * FindReference, and styles fall back to application resources. Tapping the row runs a command
 * taken from the binding context of "cov" and passes the ticket item.
 */
using Infra.Common.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AppBanVe.MyTicket.Views
{
    public partial class MyTicketPage : ChildContentPage
    {
        private sealed partial class BookingItemTemplate
        {
            internal sealed partial class TicketEntryTemplate
            {
                /// <summary>
                /// Ancestor objects searched, in array order, by FindReference and FindResource.
                /// Both loop over it directly, so it has to be assigned before LoadDataTemplate is
                /// called.
                /// </summary>
                internal object[] parentValues;
                /// <summary>
                /// Returns a new control tree on every call, so each ticket row gets its own
                /// controls. Data only arrives later, through bindings resolved against whatever
                /// BindingContext the row receives.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    // Outer container with no margin or spacing. Its only child is the grid, added
                    // at the very end, and it also carries the tap recognizer.
                    var root = new StackLayout
                    {
                        Margin = new Thickness(0),
                        Spacing = 0
                    };
                    // Gives each created root an empty name scope of its own, separate from the
                    // ancestor scopes that FindReference searches.
                    NameScope.SetNameScope(root, new NameScope());

                    var tapVeDienTu = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                    // The command is not read from the ticket item. The binding's source is the
                    // element named "cov", found in an ancestor scope, and the path reads
                    // TapVeDienTuCommand from that element's BindingContext.
                    tapVeDienTu.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapVeDienTuCommand", source: FindReference("cov")));
                    // Path "." passes the ticket item itself as the command parameter, so the
                    // command receives the row that was tapped.
                    tapVeDienTu.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    // Putting the recognizer on the root makes the whole row the tap target, not
                    // just one control.
                    root.GestureRecognizers.Add(tapVeDienTu);

                    var grid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(0, 5)
                    };
                    // Row 0 is a fixed 1-unit strip for the separator. Rows 1 to 3 hold the three
                    // text lines, and row 4 holds the returned-ticket message, each sized to its
                    // content.
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // Column 0 is a fixed 40-unit icon column, and column 1 takes the remaining
                    // width for the text. Column 2 is only as wide as the seat, seat-type and
                    // price content on the right.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    // Serves as a divider line: the 1-unit row limits its height, and the span
                    // across all three columns with FillAndExpand stretches it over the full
                    // width.
                    var separator = new BoxView
                    {
                        Color = Color.FromHex("#F0F0F0"),
                        WidthRequest = 1,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    Grid.SetRow(separator, 0);
                    Grid.SetColumn(separator, 0);
                    Grid.SetColumnSpan(separator, 3);
                    grid.Children.Add(separator);

                    var icon = new Image
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(5, 5, 5, 5),
                        Aspect = Aspect.AspectFill
                    };
                    icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
                    Grid.SetRow(icon, 1);
                    Grid.SetColumn(icon, 0);
                    // Spanning rows 1 to 3 places the icon beside all three text lines. AspectFill
                    // crops the image to fill the 40-unit column minus its 5-unit margins.
                    Grid.SetRowSpan(icon, 3);
                    grid.Children.Add(icon);

                    // If "MedReg" is in neither an ancestor nor the application dictionary,
                    // FindResource returns null. The cast then yields a null Style and the label
                    // keeps its default look.
                    var hoTenLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        Style = (Style)FindResource("MedReg")
                    };
                    hoTenLabel.SetBinding(Label.TextProperty, new Binding("HoTen"));
                    Grid.SetRow(hoTenLabel, 1);
                    Grid.SetColumn(hoTenLabel, 1);
                    grid.Children.Add(hoTenLabel);

                    var doiTuongLabel = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        Style = (Style)FindResource("MedLight"),
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    doiTuongLabel.SetBinding(Label.TextProperty, new Binding("DoiTuongText"));
                    Grid.SetRow(doiTuongLabel, 2);
                    Grid.SetColumn(doiTuongLabel, 1);
                    grid.Children.Add(doiTuongLabel);

                    var giayToLabel = new Label
                    {
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start,
                        Style = (Style)FindResource("MedReg")
                    };
                    giayToLabel.SetBinding(Label.TextProperty, new Binding("GiayTo"));
                    Grid.SetRow(giayToLabel, 3);
                    Grid.SetColumn(giayToLabel, 1);
                    grid.Children.Add(giayToLabel);

                    // Top right cell, row 1 column 2. It holds the seat text and the ticket status
                    // panel side by side.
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
                        Style = (Style)FindResource("MedReg")
                    };
                    // Mixes fixed and bound spans. With ToaSo "3" and ChoSo "12" the label reads
                    // "Toa 3 chỗ 12".
                    var seatText = new FormattedString();
                    seatText.Spans.Add(new Span { Text = "Toa " });
                    var toaSoSpan = new Span();
                    toaSoSpan.SetBinding(Span.TextProperty, new Binding("ToaSo"));
                    seatText.Spans.Add(toaSoSpan);
                    seatText.Spans.Add(new Span { Text = " chỗ " });
                    var choSoSpan = new Span();
                    choSoSpan.SetBinding(Span.TextProperty, new Binding("ChoSo"));
                    seatText.Spans.Add(choSoSpan);
                    seatLabel.FormattedText = seatText;
                    seatPanel.Children.Add(seatLabel);

                    // Groups the download status after the seat text. Binding IsVisible to
                    // IsShowIconTicket hides the slash, the status text and every icon together,
                    // whatever their own visibility bindings say.
                    var ticketPanel = new StackLayout
                    {
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(2, 0, 0, 0)
                    };
                    ticketPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowIconTicket"));

                    var slashLabel = new Label
                    {
                        Style = (Style)FindResource("MedReg"),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        Text = " / "
                    };
                    ticketPanel.Children.Add(slashLabel);

                    // This label and notDownloadedLabel show the same TaiVeText and differ only in
                    // colour. Each follows its own flag, so the text appears twice when
                    // IsDownloadedPDF and IsNotDownloadedPDF are both true and not at all when
                    // both are false.
                    var downloadedLabel = new Label
                    {
                        Style = (Style)FindResource("MedReg"),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = Color.FromHex("#1993D9")
                    };
                    downloadedLabel.SetBinding(Label.TextProperty, new Binding("TaiVeText"));
                    downloadedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloadedPDF"));
                    ticketPanel.Children.Add(downloadedLabel);

                    var notDownloadedLabel = new Label
                    {
                        Style = (Style)FindResource("MedReg"),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        TextColor = Color.Red
                    };
                    notDownloadedLabel.SetBinding(Label.TextProperty, new Binding("TaiVeText"));
                    notDownloadedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotDownloadedPDF"));
                    ticketPanel.Children.Add(notDownloadedLabel);

                    // A glyph drawn with the font named by the FontAwesomeSolid resource, whose
                    // lookup result is cast to string. It appears under the same flag as
                    // notDownloadedLabel.
                    var downloadIcon = new Label
                    {
                        Text = "\uF56D",
                        Margin = new Thickness(3, 0, 0, 0),
                        FontSize = 18,
                        FontFamily = (string)FindResource("FontAwesomeSolid"),
                        TextColor = Color.FromHex("#1993D9"),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    };
                    downloadIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotDownloadedPDF"));
                    ticketPanel.Children.Add(downloadIcon);

                    // Counterpart of downloadIcon: it is shown under IsDownloadedPDF together with
                    // downloadedLabel, using the image file named ticket_menu.
                    var ticketIcon = new Image
                    {
                        Source = ImageSource.FromFile("ticket_menu"),
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        WidthRequest = 16,
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new Thickness(3, 0, 0, 0)
                    };
                    ticketIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloadedPDF"));
                    ticketPanel.Children.Add(ticketIcon);

                    // Uses the FFImageLoading CachedImage, whose own ImageSourceConverter turns
                    // the name ic_startup into a source. Its visibility follows IsShowProgressBar
                    // alone, independent of the download flags.
                    var progressImage = new FFImageLoading.Forms.CachedImage
                    {
                        Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("ic_startup"),
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        WidthRequest = 16,
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new Thickness(3, 0, 0, 0)
                    };
                    progressImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowProgressBar"));
                    ticketPanel.Children.Add(progressImage);

                    // Children are laid out in the order they were added: slash, status text, icon
                    // or image, then the progress image, all to the right of the seat label.
                    seatPanel.Children.Add(ticketPanel);
                    grid.Children.Add(seatPanel);

                    // Right column, row 2: the seat type is right-aligned opposite doiTuongLabel.
                    var loaiChoLabel = new Label
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        Style = (Style)FindResource("MedLight"),
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End
                    };
                    loaiChoLabel.SetBinding(Label.TextProperty, new Binding("TenLoaiCho"));
                    Grid.SetRow(loaiChoLabel, 2);
                    Grid.SetColumn(loaiChoLabel, 2);
                    grid.Children.Add(loaiChoLabel);

                    // Right column, row 3, opposite giayToLabel. EndAndExpand pushes the prices to
                    // the right edge of the cell.
                    var pricePanel = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 0,
                        Margin = new Thickness(0)
                    };
                    Grid.SetRow(pricePanel, 3);
                    Grid.SetColumn(pricePanel, 2);

                    var priceLabel = new Label
                    {
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        Margin = new Thickness(0, 0, 0, 0)
                    };
                    // The GiaVeText span is struck through, followed by two spaces and then
                    // TienThuText in a different colour. With "500.000" and "450.000" the label
                    // reads "500.000  450.000" with the first figure crossed out, and the
                    // strikethrough is applied even when both amounts are equal.
                    var priceText = new FormattedString();
                    var giaVeSpan = new Span
                    {
                        Style = (Style)FindResource("MedLight"),
                        TextDecorations = TextDecorations.Strikethrough
                    };
                    giaVeSpan.SetBinding(Span.TextProperty, new Binding("GiaVeText"));
                    priceText.Spans.Add(giaVeSpan);
                    priceText.Spans.Add(new Span { Text = "  " });
                    var tienThuSpan = new Span
                    {
                        Style = (Style)FindResource("MedLight"),
                        TextColor = Color.FromHex("#7588E2")
                    };
                    tienThuSpan.SetBinding(Span.TextProperty, new Binding("TienThuText"));
                    priceText.Spans.Add(tienThuSpan);
                    priceLabel.FormattedText = priceText;
                    pricePanel.Children.Add(priceLabel);
                    grid.Children.Add(pricePanel);

                    var traVeLabel = new Label
                    {
                        Text = "Vé đã trả lại",
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        Style = (Style)FindResource("MedReg"),
                        TextColor = Color.Red
                    };
                    // Shown only while IsShowMesageTraVe is true. The fixed message spans the text
                    // and right columns of the last row.
                    traVeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowMesageTraVe"));
                    Grid.SetRow(traVeLabel, 4);
                    Grid.SetColumn(traVeLabel, 1);
                    Grid.SetColumnSpan(traVeLabel, 2);
                    grid.Children.Add(traVeLabel);

                    root.Children.Add(grid);
                    return root;
                }

                /// <summary>
                /// Walks parentValues in order and returns the first object registered under name
                /// in any ancestor's name scope. Entries that are not bindable, or that have no
                /// scope, are skipped, and null is returned when nothing matches.
                /// </summary>
                private object FindReference(string name)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is BindableObject bindable)
                        {
                            var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                            if (found != null)
                                return found;
                        }
                    }
                    return null;
                }

                /// <summary>
                /// Checks each VisualElement in parentValues in order, so a key held by an earlier
                /// entry wins over the same key further on. Application resources are consulted
                /// only when no ancestor has the key.
                /// </summary>
                private object FindResource(string key)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                    // Application.Current is checked for null before its resources are read. When
                    // there is no application or no match, the method returns null, and callers
                    // cast that null straight into the control's property.
                    if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                        return appValue;
                    return null;
                }
            }
        }
    }
}
