/*
 * Builds the passenger-details checkout page in code: a header with a back tap, a templated
 * passenger list, disabled buyer and invoice entries whose taps invoke view-model commands, and a
 * footer with totals and a confirm button. Two radio buttons keep the invoice choice exclusive and
 * write it to IsCheckedHoaDon, which also picks the visible invoice panel.
 */
using System;
using System.Linq;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;
using AppBanVe.CheckOut.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace AppBanVe.CheckOut.Views
{
    public partial class ThongTinHanhKhach : ContentPage
    {
        ThongTinHanhKhach cov;
        Plugin.InputKit.Shared.Controls.RadioButton rdbNotCheckHoaDon, rdbCheckHoaDon;
        /// <summary>
        /// Null until BindingContext is a ThongTinHanhKhachViewModel, and both radio handlers
        /// dereference it.
        /// </summary>
        ThongTinHanhKhachViewModel ViewModel => BindingContext as ThongTinHanhKhachViewModel;
        public ThongTinHanhKhach()
        {
            InitializeComponent();
        }

        public void RdbNotCheckHoaDon_Checked(object sender, EventArgs e)
        {
            // The guard skips events where this button is not checked, so clearing it from the
            // sibling handler changes nothing.
            if (this.rdbNotCheckHoaDon.IsChecked)
            {
                this.rdbCheckHoaDon.IsChecked = false;
                ViewModel.IsCheckedHoaDon = false;
            }
        }

        public void RdbCheckHoaDon_Checked(object sender, EventArgs e)
        {
            if (this.rdbCheckHoaDon.IsChecked)
            {
                this.rdbNotCheckHoaDon.IsChecked = false;
                ViewModel.IsCheckedHoaDon = true;
            }
        }

        private static T GetResource<T>(string key)
        {
            var value = Application.Current.Resources[key];
            // Uses the Android entry of an OnPlatform resource on every platform; First throws if
            // no entry lists Android.
            return value is OnPlatform<T> onPlatform ? (T)onPlatform.Platforms.First(p => p.Platform.Contains(Device.Android)).Value : (T)value;
        }

        /// <summary>
        /// For example, "Điện thoại" renders as "Điện thoại" followed by a red " *" that marks the
        /// field as required.
        /// </summary>
        private static FormattedString RequiredLabelText(string text)
        {
            var formatted = new FormattedString();
            formatted.Spans.Add(new Span { Text = text });
            formatted.Spans.Add(new Span { Text = " *", TextColor = Color.Red });
            return formatted;
        }

        private void InitializeComponent()
        {
            var mauChuDao = Color.FromHex("#2FA4E7");
            var mauVach = Color.FromHex("#F0F0F0");
            var mauPlaceholder = Color.FromHex("#E37E7D");
            var mauMuiTen = Color.FromHex("#989898");

            cov = this;
            rdbNotCheckHoaDon = new Plugin.InputKit.Shared.Controls.RadioButton();
            rdbCheckHoaDon = new Plugin.InputKit.Shared.Controls.RadioButton();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            BackgroundColor = mauChuDao;

            var root = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, -35),
                Padding = new Thickness(0, 0, 0, 35)
            };

            // Header
            var header = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0, 0, 0, 1),
                BackgroundColor = mauChuDao
            };
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });

            var backButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoBackCommand");
            backButton.GestureRecognizers.Add(backTap);
            backButton.Children.Add(new Label
            {
                Text = "\uF053",
                FontSize = 20,
                FontFamily = GetResource<string>("FontAwesomeSolid"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            header.Children.Add(backButton);

            var titleBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            Grid.SetColumn(titleBar, 1);
            titleBar.Children.Add(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("LargeBold"),
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                Text = "Nhập thông tin hành khách"
            });
            header.Children.Add(titleBar);
            root.Children.Add(header);

            // Scrollable content
            var scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            var content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(0)
            };

            content.Children.Add(new Label
            {
                Text = "Thông tin khách đi tàu",
                Margin = new Thickness(10, 0, 0, 0),
                Style = GetResource<Style>("MedBold")
            });

            var passengerList = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            passengerList.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachHK");
            var passengerTemplateLoader = new HanhKhachItemTemplate();
            var passengerTemplate = new DataTemplate(passengerTemplateLoader.LoadDataTemplate);
            passengerTemplateLoader.parentValues = new object[] { passengerTemplate, passengerList, content, scroll, root, this };
            passengerTemplateLoader.root = this;
            BindableLayout.SetItemTemplate(passengerList, passengerTemplate);
            content.Children.Add(passengerList);

            content.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0),
                Color = mauVach,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            // Buyer section
            var buyerTitle = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 0, 0),
                Spacing = 0
            };
            buyerTitle.Children.Add(new Label
            {
                Text = "Thông tin người mua",
                Style = GetResource<Style>("MedBold"),
                Margin = new Thickness(5, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            content.Children.Add(buyerTitle);

            content.Children.Add(new BoxView
            {
                Margin = new Thickness(0),
                Color = mauVach,
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var buyerBox = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 0, 0, 0)
            };
            var buyerTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            buyerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ChonNhapThongTinNguoiMuaCommand", source: cov));
            buyerBox.GestureRecognizers.Add(buyerTap);

            var buyerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            buyerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            buyerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            buyerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            buyerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            buyerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
            buyerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buyerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var hoTenLabel = new Label
            {
                Text = "Họ tên",
                HorizontalTextAlignment = TextAlignment.Start,
                Style = GetResource<Style>("SmallLight"),
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = RequiredLabelText("Họ tên")
            };
            buyerGrid.Children.Add(hoTenLabel);

            var hoTenEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập họ tên...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                PlaceholderColor = mauPlaceholder,
                FontSize = 14,
                TextColor = Color.FromHex("#4B494C"),
                VerticalOptions = LayoutOptions.End,
                Style = GetResource<Style>("MedReg")
            };
            hoTenEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.HoTen", BindingMode.TwoWay);
            Grid.SetColumn(hoTenEntry, 1);
            buyerGrid.Children.Add(hoTenEntry);

            var soGiayToLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = GetResource<Style>("SmallLight"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = RequiredLabelText("Số giấy tờ")
            };
            Grid.SetRow(soGiayToLabel, 1);
            buyerGrid.Children.Add(soGiayToLabel);

            var soGiayToEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập số giấy tờ...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                PlaceholderColor = mauPlaceholder,
                FontSize = 14,
                VerticalOptions = LayoutOptions.End
            };
            soGiayToEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.SoGiayTo");
            Grid.SetRow(soGiayToEntry, 1);
            Grid.SetColumn(soGiayToEntry, 1);
            Grid.SetColumnSpan(soGiayToEntry, 2);
            buyerGrid.Children.Add(soGiayToEntry);

            var dienThoaiLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = GetResource<Style>("SmallLight"),
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = RequiredLabelText("Điện thoại")
            };
            Grid.SetRow(dienThoaiLabel, 2);
            buyerGrid.Children.Add(dienThoaiLabel);

            var dienThoaiEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập số điện thoại...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                PlaceholderColor = mauPlaceholder,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                VerticalOptions = LayoutOptions.End
            };
            dienThoaiEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.Mobile");
            Grid.SetRow(dienThoaiEntry, 2);
            Grid.SetColumn(dienThoaiEntry, 1);
            Grid.SetColumnSpan(dienThoaiEntry, 2);
            buyerGrid.Children.Add(dienThoaiEntry);

            var emailLabel = new Label
            {
                Text = "Email",
                HorizontalTextAlignment = TextAlignment.Start,
                Style = GetResource<Style>("SmallLight"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(emailLabel, 3);
            buyerGrid.Children.Add(emailLabel);

            var emailEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập email...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                PlaceholderColor = mauPlaceholder,
                VerticalOptions = LayoutOptions.End,
                FontSize = 14
            };
            emailEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.Email");
            Grid.SetRow(emailEntry, 3);
            Grid.SetColumn(emailEntry, 1);
            Grid.SetColumnSpan(emailEntry, 2);
            buyerGrid.Children.Add(emailEntry);

            var buyerArrow = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn(buyerArrow, 2);
            Grid.SetRowSpan(buyerArrow, 4);
            buyerArrow.Children.Add(new Label
            {
                Text = "\uF054",
                FontSize = 16,
                Margin = new Thickness(0, 0, 5, 0),
                FontFamily = GetResource<string>("FontAwesomeSolid"),
                TextColor = mauMuiTen,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 20,
                WidthRequest = 20
            });
            buyerGrid.Children.Add(buyerArrow);

            buyerBox.Children.Add(buyerGrid);
            content.Children.Add(buyerBox);

            content.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 5, 0, 0),
                Color = mauVach,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            // Invoice section
            var invoiceTitle = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 0, 0),
                Spacing = 0
            };
            invoiceTitle.Children.Add(new Label
            {
                Text = "Thông tin hóa đơn điện tử",
                Style = GetResource<Style>("MedBold"),
                Margin = new Thickness(5, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            content.Children.Add(invoiceTitle);

            content.Children.Add(new BoxView
            {
                Margin = new Thickness(0),
                Color = mauVach,
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            var invoiceBox = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 0, 0, 0)
            };
            var invoiceGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            invoiceGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            invoiceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            invoiceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            invoiceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var choiceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumnSpan(choiceRow, 2);

            var choiceGroup = new RadioButtonGroupView
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };

            rdbNotCheckHoaDon.Color = mauChuDao;
            rdbNotCheckHoaDon.Text = "Không lấy hóa đơn";
            rdbNotCheckHoaDon.IsChecked = true;
            // Subscribed after the initial check: the view model is bound only once the page is built.
            rdbNotCheckHoaDon.Checked += RdbNotCheckHoaDon_Checked;
            rdbNotCheckHoaDon.HorizontalOptions = LayoutOptions.FillAndExpand;
            rdbNotCheckHoaDon.TextFontSize = 14;
            choiceGroup.Children.Add(rdbNotCheckHoaDon);

            rdbCheckHoaDon.Color = mauChuDao;
            rdbCheckHoaDon.Checked += RdbCheckHoaDon_Checked;
            rdbCheckHoaDon.Text = "Lấy hóa đơn";
            rdbCheckHoaDon.HorizontalOptions = LayoutOptions.FillAndExpand;
            rdbCheckHoaDon.SetBinding(Plugin.InputKit.Shared.Controls.RadioButton.IsCheckedProperty, "IsCheckedHoaDon", BindingMode.TwoWay);
            rdbCheckHoaDon.TextFontSize = 14;
            choiceGroup.Children.Add(rdbCheckHoaDon);

            choiceRow.Children.Add(choiceGroup);
            invoiceGrid.Children.Add(choiceRow);

            var noInvoiceNote = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                BackgroundColor = Color.White,
                Margin = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(noInvoiceNote, 1);
            Grid.SetColumnSpan(noInvoiceNote, 2);
            noInvoiceNote.SetBinding(VisualElement.IsVisibleProperty, "IsNotCheckedHoaDon");
            noInvoiceNote.Children.Add(new Label
            {
                Text = "Khách hàng không nhập thông tin hóa đơn, SOLROLOR sẽ xuất hoá đơn người mua không lấy hoá đơn.",
                Margin = new Thickness(0),
                Style = GetResource<Style>("SmallReg"),
                TextColor = Color.FromHex("#F06264")
            });
            noInvoiceNote.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 5, 0, 5),
                Color = mauVach,
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });
            noInvoiceNote.Children.Add(new Label
            {
                Text = "Quý khách nhập đầy đủ, chính xác và chịu trách nhiệm về thông tin khách hàng trên hóa đơn điện tử đã nhập.",
                Margin = new Thickness(0),
                Style = GetResource<Style>("SmallLight")
            });
            invoiceGrid.Children.Add(noInvoiceNote);

            var invoiceDetails = new StackLayout
            {
                Padding = new Thickness(0, 5, 5, 5),
                Margin = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(invoiceDetails, 1);
            Grid.SetColumnSpan(invoiceDetails, 2);
            invoiceDetails.SetBinding(VisualElement.IsVisibleProperty, "IsCheckedHoaDon");
            var invoiceTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            invoiceTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ChonNhapThongTinHoaDonCommand", source: cov));
            invoiceDetails.GestureRecognizers.Add(invoiceTap);

            var companyGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            companyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            companyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            companyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            companyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            companyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            companyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            companyGrid.Children.Add(new Label
            {
                Text = "Tên công ty",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("SmallLight")
            });

            var congTyEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập tên công ty...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            congTyEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.CongTy", BindingMode.TwoWay);
            Grid.SetColumn(congTyEntry, 1);
            companyGrid.Children.Add(congTyEntry);

            var mstLabel = new Label
            {
                Text = "Mã số thuế",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("SmallLight")
            };
            Grid.SetRow(mstLabel, 1);
            companyGrid.Children.Add(mstLabel);

            var mstEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập mã số thuế...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            mstEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.MST", BindingMode.TwoWay);
            Grid.SetRow(mstEntry, 1);
            Grid.SetColumn(mstEntry, 1);
            companyGrid.Children.Add(mstEntry);

            var diaChiLabel = new Label
            {
                Text = "Địa chỉ",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("SmallLight")
            };
            Grid.SetRow(diaChiLabel, 2);
            companyGrid.Children.Add(diaChiLabel);

            var diaChiEntry = new Entry
            {
                IsEnabled = false,
                Placeholder = "Nhập địa chỉ...",
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            diaChiEntry.SetBinding(Entry.TextProperty, "NguoiDatVe.DiaChi", BindingMode.TwoWay);
            Grid.SetRow(diaChiEntry, 2);
            Grid.SetColumn(diaChiEntry, 1);
            companyGrid.Children.Add(diaChiEntry);

            var companyArrow = new StackLayout { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(companyArrow, 2);
            Grid.SetRowSpan(companyArrow, 3);
            companyArrow.Children.Add(new Label
            {
                Text = "\uF054",
                FontSize = 16,
                Margin = new Thickness(0, 0, 5, 0),
                FontFamily = GetResource<string>("FontAwesomeSolid"),
                TextColor = mauMuiTen,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20
            });
            companyGrid.Children.Add(companyArrow);

            invoiceDetails.Children.Add(companyGrid);
            invoiceGrid.Children.Add(invoiceDetails);
            invoiceBox.Children.Add(invoiceGrid);
            content.Children.Add(invoiceBox);

            content.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 5, 0, 5),
                Color = mauVach,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            scroll.Content = content;
            root.Children.Add(scroll);

            // Totals
            var totalsBar = new StackLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            var totalsGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });

            var totalsLine = new BoxView
            {
                Margin = new Thickness(0),
                Color = mauVach,
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumnSpan(totalsLine, 3);
            totalsGrid.Children.Add(totalsLine);

            var ticketCount = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("MedReg"),
                Margin = new Thickness(10, 0, 0, 0)
            };
            ticketCount.SetBinding(Label.TextProperty, "TongSoVeText");
            Grid.SetRow(ticketCount, 1);
            totalsGrid.Children.Add(ticketCount);

            var totalCaption = new Label
            {
                Text = "Tổng tiền",
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("MedReg")
            };
            Grid.SetRow(totalCaption, 1);
            Grid.SetColumn(totalCaption, 1);
            totalsGrid.Children.Add(totalCaption);

            var totalAmount = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("MedBold")
            };
            totalAmount.SetBinding(Label.TextProperty, "TongTienText");
            var totalFrame = new Frame
            {
                BackgroundColor = Color.FromHex("#C2E8FF"),
                Padding = new Thickness(15, 5, 15, 5),
                CornerRadius = 5f,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HasShadow = false,
                Margin = new Thickness(0, 0, 5, 0),
                Content = totalAmount
            };
            Grid.SetRow(totalFrame, 1);
            Grid.SetColumn(totalFrame, 2);
            totalsGrid.Children.Add(totalFrame);

            totalsBar.Children.Add(totalsGrid);
            root.Children.Add(totalsBar);

            // Confirm button
            var buttonBar = new StackLayout
            {
                Padding = new Thickness(6),
                Spacing = 0,
                Margin = new Thickness(0),
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            var okButton = new Button
            {
                CornerRadius = 10,
                BackgroundColor = mauChuDao,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            okButton.SetBinding(Button.CommandProperty, "OkCommand");
            okButton.SetBinding(Button.TextProperty, "XacNhanText");
            buttonBar.Children.Add(okButton);
            root.Children.Add(buttonBar);

            Content = root;
        }
    }
}
