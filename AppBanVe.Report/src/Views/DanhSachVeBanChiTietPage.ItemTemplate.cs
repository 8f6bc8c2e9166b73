/*
 * Builds in code the cell shown for each item of a list: a grid with an icon on the left and text
 * labels whose spans bind to properties of the cell's binding context. LoadDataTemplate lays out
 * the grid and calls CreateLabel for each text cell. CreateLabel joins fixed-text and bound spans
 * into one formatted label, places it in the grid and styles it through FindStaticStyle.
 */
using Prism.Navigation;
using AppBanVe.Report.Models;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace AppBanVe.Report.Views
{
    public partial class DanhSachVeBanChiTietPage : Infra.Common.Views.ChildContentPage
    {
        /// <summary>
        /// Looked up first in the page's resources and then in the application's resources.
        /// </summary>
        private const string LabelStyleKey = "MedBold";

        /// <summary>
        /// Returns a ViewCell whose grid has four rows and three columns; every label sits in
        /// column 1 (left-aligned) or column 2 (right-aligned).
        /// </summary>
        private object LoadDataTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0d,
                ColumnSpacing = 0d,
                Margin = new Thickness(5d),
                BackgroundColor = Color.White,
                Padding = new Thickness(5d, 5d, 5d, 5d)
            };
            // Row 0 grows to fit its content, while rows 1 to 3 are fixed at 25 units each.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            // Column 0 is fixed at 55 units for the icon, and columns 1 and 2 share the remaining
            // width equally.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(55) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var image = new Image
            {
                Source = "list_blue_72",
                Margin = new Thickness(5d, 10d, 15d, 10d),
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 0);
            // A span of 4 lets the icon cover all rows of column 0.
            Grid.SetRowSpan(image, 4);
            grid.Children.Add(image);

            grid.Children.Add(CreateLabel(0, 1, TextAlignment.Start,
                TextSpan("Mã vé: "), BoundSpan("TicketID")));

            var hoTenLabel = CreateLabel(1, 1, TextAlignment.Start,
                TextSpan("Họ tên: "), BoundSpan("HoTen"));
            hoTenLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            hoTenLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            hoTenLabel.LineBreakMode = LineBreakMode.WordWrap;
            grid.Children.Add(hoTenLabel);

            var giayToSpan = TextSpan("Giấy tờ: ");
            giayToSpan.SetBinding(Span.FontFamilyProperty, new Binding("."));
            grid.Children.Add(CreateLabel(2, 1, TextAlignment.Start,
                giayToSpan, BoundSpan("GiayTo")));

            grid.Children.Add(CreateLabel(0, 2, TextAlignment.End,
                BoundSpan("TenLoaiCho")));

            grid.Children.Add(CreateLabel(1, 2, TextAlignment.End,
                BoundSpan("TienThuText")));

            grid.Children.Add(CreateLabel(2, 2, TextAlignment.End,
                BoundSpan("NgayBan", " {0:HH:mm dd/MM/yyyy}")));

            grid.Children.Add(CreateLabel(3, 1, TextAlignment.Start,
                TextSpan("Mác tàu: "), BoundSpan("MacTau")));

            grid.Children.Add(CreateLabel(3, 2, TextAlignment.End,
                TextSpan("Toa số: "), BoundSpan("ToaSo"), TextSpan("  chỗ số: "), BoundSpan("ChoSo")));

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// The spans appear in the order given. The caller must add the returned label to the grid
        /// itself, because Grid.SetRow and Grid.SetColumn only attach the position.
        /// </summary>
        private Label CreateLabel(int row, int column, TextAlignment alignment, params Span[] spans)
        {
            var formattedText = new FormattedString();
            foreach (var span in spans)
                formattedText.Spans.Add(span);

            var label = new Label
            {
                HorizontalTextAlignment = alignment,
                Style = FindStaticStyle(LabelStyleKey),
                FormattedText = formattedText
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        private static Span TextSpan(string text)
        {
            return new Span { Text = text };
        }

        private static Span BoundSpan(string path, string stringFormat = null)
        {
            var span = new Span();
            // The path resolves against the cell's binding context, and a null stringFormat shows
            // the value's plain text.
            span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
            return span;
        }

        /// <summary>
        /// Returns null when neither dictionary has the key or the value found is not a Style,
        /// which leaves the label with its default look.
        /// </summary>
        private Style FindStaticStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
