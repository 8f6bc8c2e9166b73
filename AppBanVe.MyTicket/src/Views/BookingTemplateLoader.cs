/*
 * Builds, in code, the visual tree of one booking card for MyTicketPage's list. LoadDataTemplate
 * lays out the code label, a row of three buttons and two legs. Leg binds each leg's visibility,
 * header line and ticket list. Button and Tap bind commands to the page's view model and pass the
 * row's booking as the parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppBanVe.MyTicket.Views
{
    public partial class MyTicketPage
    {
        /// <summary>
        /// Row of the booking list of MyTicketPage (one AppBanVe.Common.Models.BookingInfo): the booking
        /// code (tapped for MenuBookingPopup), pay / download / delete, and the tickets of each leg
        /// drawn by LoadTicketItemTemplate.
        /// </summary>
        private class BookingTemplateLoader
        {
            public object[] parentValues;
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because styles are looked up on it and
            /// every command binding uses it as source.
            /// </summary>
            public MyTicketPage root;

            /// <summary>
            /// Builds a fresh tree on each call, so every row owns its own views. The row item
            /// becomes their binding context.
            /// </summary>
            public object LoadDataTemplate()
            {
                var card = new StackLayout { BackgroundColor = Color.White, Margin = new Thickness(0, 5, 0, 0), Padding = new Thickness(10, 5), Spacing = 2 };
                var code = new Label { Style = (Style)root.GetStaticResource("MedBold") };
                // For example, a BookingCode of X123 shows as "Mã đơn X123".
                code.SetBinding(Label.TextProperty, new Binding("BookingPerson.BookingCode", stringFormat: "Mã đơn {0}"));
                code.GestureRecognizers.Add(Tap("TapMenuBookingCommand"));
                card.Children.Add(code);

                var buttons = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Pay is shown only while Status is an int equal to 0. Download follows
                // IsShowTaiVe.
                buttons.Children.Add(Button("Thanh toán", "ChonThanhToanCommand", new Binding("Status", converter: IsUnpaid.Instance)));
                buttons.Children.Add(Button("Tải vé", "ChonTaiVeCommand", new Binding("IsShowTaiVe")));
                // A null visibility binding leaves Delete shown on every row.
                buttons.Children.Add(Button("Xóa", "ChonXoaBookingCommand", null));
                card.Children.Add(buttons);

                card.Children.Add(Leg("VeChieuDi"));
                // The return leg is hidden when VeChieuVe is null, so one-way bookings show a
                // single leg.
                card.Children.Add(Leg("VeChieuVe"));
                return card;
            }

            View Leg(string path)
            {
                var leg = new StackLayout { Spacing = 0 };
                // A null leg hides its header and its ticket list together.
                leg.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: IsUnpaid.NotNull));
                var train = new Label { Style = (Style)root.GetStaticResource("MedReg") };
                // Joins five leg values into one line. The last one is printed day/month/year.
                train.SetBinding(Label.TextProperty, new MultiBinding
                {
                    Bindings = { new Binding(path + ".ChieuDiText"), new Binding(path + ".MacTau"), new Binding(path + ".TenGaDi"), new Binding(path + ".TenGaDen"), new Binding(path + ".NgayDi") },
                    StringFormat = "{0}: {1} {2} - {3} {4:dd/MM/yyyy}"
                });
                leg.Children.Add(train);
                var tickets = new StackLayout { Spacing = 0 };
                tickets.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(path + ".DanhSachVe"));
                // Each ticket row is built by the page's LoadTicketItemTemplate, with that ticket
                // as its context.
                BindableLayout.SetItemTemplate(tickets, new DataTemplate(root.LoadTicketItemTemplate));
                leg.Children.Add(tickets);
                return leg;
            }

            Button Button(string text, string command, Binding visible)
            {
                var button = new Button { Text = text };
                // The source is the page, not the row, so "BindingContext.ChonTaiVeCommand"
                // resolves on the page's view model.
                button.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("BindingContext." + command, source: root));
                // "." passes the booking of this row as the command parameter.
                button.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, new Binding("."));
                if (visible != null)
                    button.SetBinding(VisualElement.IsVisibleProperty, visible);
                return button;
            }

            TapGestureRecognizer Tap(string command)
            {
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // Same page-level command resolution as Button.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + command, source: root));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                return tap;
            }

            /// <summary>Status 0 (unpaid) shows the pay button; NotNull shows a leg that exists.</summary>
            class IsUnpaid : IValueConverter
            {
                public static readonly IsUnpaid Instance = new IsUnpaid(), NotNull = new IsUnpaid { notNull = true };
                bool notNull;
                /// <summary>
                /// For example, 0 gives true and 2 gives false. A non-int Status such as "0" also
                /// gives false.
                /// </summary>
                public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => notNull ? value != null : value is int s && s == 0;
                /// <summary>
                /// Bindings using it are one-way only.
                /// </summary>
                public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
            }
        }
    }
}
