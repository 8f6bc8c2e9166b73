/*
 * Builds a passenger row in code: labels bound to the row's passenger, and one block per leg that
 * hides itself when that leg's ticket is null. Each tap binds its command to root's BindingContext
 * rather than to the row. The row can therefore fire page-level commands while passing its own
 * data: the whole passenger for editing, or one leg's ticket for a promotion. root must be set
 * before LoadDataTemplate runs, because Tap reads it then.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppBanVe.CheckOut.Views
{
    /// <summary>
    /// Row of the passenger list of ThongTinHanhKhach (one AppBanVe.Common.Models.ThongTinHanhKhach):
    /// the traveller, tapped to edit, and the ticket of each leg with its promotion, tapped to choose one.
    /// </summary>
    public class HanhKhachItemTemplate
    {
        public object[] parentValues;
        public ThongTinHanhKhach root;

        public object LoadDataTemplate()
        {
            var row = new StackLayout { Padding = new Thickness(10, 5), Spacing = 2 };
            row.GestureRecognizers.Add(Tap("ChonHanhKhachCommand", "."));
            row.Children.Add(BoundLabel("HoTen", "Họ tên: {0}"));
            row.Children.Add(BoundLabel("SoGiayTo", "Số giấy tờ: {0}"));
            row.Children.Add(BoundLabel("DoiTuong.TenPTOnline", "Đối tượng: {0}"));
            row.Children.Add(Leg("VeChieuDi"));
            row.Children.Add(Leg("VeChieuVe"));
            return row;
        }

        View Leg(string path)
        {
            var leg = new StackLayout { Spacing = 0 };
            // NotNull turns the bound object into a bool, so a passenger whose VeChieuVe is null
            // shows no second block.
            leg.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: NotNull.Instance));
            leg.Children.Add(BoundLabel(path + ".ThogTinChuyenDi", "{0}"));
            leg.Children.Add(BoundLabel(path + ".ToaSo", "Toa số: {0}"));
            leg.Children.Add(BoundLabel(path + ".ChoSoText", "Chỗ số: {0}"));
            leg.Children.Add(BoundLabel(path + ".TenLoaiCho", "{0}"));
            // Amounts are in thousands, so the format appends ",000". For example, 1250 prints
            // "Tiền thu: 1,250,000 đ", with group separators that follow the culture.
            leg.Children.Add(BoundLabel(path + ".TienThu", "Tiền thu: {0:#,##0},000 đ"));
            var khuyenMai = BoundLabel(path + ".KhuyenMaiApDung.TenKhuyenMai", "Khuyến mại: {0}");
            khuyenMai.SetBinding(VisualElement.IsVisibleProperty, new Binding(path + ".KhuyenMaiApDung", converter: NotNull.Instance));
            khuyenMai.GestureRecognizers.Add(Tap("TapChonKhuyenMaiCommand", path));
            leg.Children.Add(khuyenMai);
            return leg;
        }

        static Label BoundLabel(string path, string format)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
            return label;
        }

        TapGestureRecognizer Tap(string command, string parameterPath)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // With root as the source, the path resolves on root's BindingContext and not on the
            // row's passenger.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + command, source: root));
            // "." passes the row's own binding context, while a leg path passes that leg's ticket.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, parameterPath);
            return tap;
        }

        class NotNull : IValueConverter
        {
            public static readonly NotNull Instance = new NotNull();
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null;
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
