/*
 * Builds, in code, the cell shown for each item in the DanhSachTau page's list: a Frame holding a
 * white StackLayout around a five-column, four-row Grid. LoadDataTemplate creates every view,
 * places it by row and column, and binds it by property name to whatever BindingContext the cell
 * receives. CreateCenteredLabel produces the repeated centered, formatted and styled labels.
 * Styles and the icon font are looked up by resource key with SetDynamicResource, so those keys
 * must exist in the app's resources for the styling to apply.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppBanVe.TimVe.ViewModels;
using FFImageLoading.Forms;

namespace AppBanVe.TimVe.Views
{
	public partial class DanhSachTau : ContentPage
	{
		private sealed class TauCellTemplate
		{
			/// <summary>
			/// Returns a new ViewCell on each call, so no view is shared between rows; the object
			/// return type matches the Func&lt;object&gt; that a DataTemplate accepts.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					RowSpacing = 0d
				};
				// The fixed row heights 25, 20, 25 and 1 make the grid 71 units tall; no child is
				// placed in the last row, and views spanning three rows cover rows 0 to 2.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
				// Column 0 is 65 wide for the icon, columns 1 to 3 split the remaining width
				// equally, and column 4 keeps 10 units for the arrow.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

				var icon = new Image
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Aspect = Aspect.Fill
				};
				icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
				Grid.SetRow(icon, 0);
				Grid.SetColumn(icon, 0);
				Grid.SetRowSpan(icon, 3);
				grid.Children.Add(icon);

				// Uses the same cells as the icon and is added after it, so the text is drawn on
				// top of the image.
				var macTau = new Label
				{
					Margin = new Thickness(0d, 0d, 0d, 5d),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				Grid.SetRow(macTau, 0);
				Grid.SetColumn(macTau, 0);
				Grid.SetRowSpan(macTau, 3);
				macTau.SetBinding(Label.TextProperty, new Binding("MacTau"));
				macTau.SetDynamicResource(VisualElement.StyleProperty, "LargeBold");
				// As a local value, this bold setting overrides any FontAttributes set by the
				// LargeBold style.
				macTau.FontAttributes = FontAttributes.Bold;
				grid.Children.Add(macTau);

				// The escaped colon in the format is printed literally, so a value of 7 hours 5
				// minutes shows as 07:05.
				var gioDi = CreateCenteredLabel("GioDi", "{0:hh\\:mm}", "LargeBold");
				Grid.SetRow(gioDi, 0);
				Grid.SetColumn(gioDi, 1);
				grid.Children.Add(gioDi);

				var gioDen = CreateCenteredLabel("GioDen", "{0:hh\\:mm}", "LargeBold");
				Grid.SetRow(gioDen, 0);
				Grid.SetColumn(gioDen, 3);
				grid.Children.Add(gioDen);

				var ngayDi = CreateCenteredLabel("NgayDi", "{0:dd/MM/yyyy}", "SmallLight");
				Grid.SetRow(ngayDi, 1);
				Grid.SetColumn(ngayDi, 1);
				grid.Children.Add(ngayDi);

				var ngayDen = CreateCenteredLabel("NgayDen", "{0:dd/MM/yyyy}", "SmallLight");
				Grid.SetRow(ngayDen, 1);
				Grid.SetColumn(ngayDen, 3);
				grid.Children.Add(ngayDen);

				// Stacks the duration, a 1-unit separator line and the remaining seat count
				// vertically in the middle column, across all three rows.
				var middle = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetRow(middle, 0);
				Grid.SetColumn(middle, 2);
				Grid.SetRowSpan(middle, 3);

				var thoiGian = new Label
				{
					LineBreakMode = LineBreakMode.NoWrap,
					HorizontalTextAlignment = TextAlignment.Center
				};
				thoiGian.SetBinding(Label.TextProperty, new Binding("ThoiGianDiTau"));
				thoiGian.SetDynamicResource(VisualElement.StyleProperty, "SmallLight");
				middle.Children.Add(thoiGian);

				middle.Children.Add(new BoxView
				{
					Color = Color.FromHex("#CCD0D4"),
					HeightRequest = 1d,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.FillAndExpand
				});

				var choCon = new Label
				{
					LineBreakMode = LineBreakMode.NoWrap,
					HorizontalTextAlignment = TextAlignment.Center
				};
				// With TongChoCon equal to 12, the label reads "Còn 12 chỗ".
				choCon.SetBinding(Label.TextProperty, new Binding("TongChoCon", stringFormat: "Còn {0} chỗ"));
				choCon.SetDynamicResource(VisualElement.StyleProperty, "SmallLight");
				middle.Children.Add(choCon);

				grid.Children.Add(middle);

				// A null stringFormat leaves the bound value unformatted.
				var gaDi = CreateCenteredLabel("TenGaDi", null, "MedReg");
				Grid.SetRow(gaDi, 2);
				Grid.SetColumn(gaDi, 1);
				grid.Children.Add(gaDi);

				var gaDen = CreateCenteredLabel("TenGaDen", null, "MedReg");
				Grid.SetRow(gaDen, 2);
				Grid.SetColumn(gaDen, 3);
				grid.Children.Add(gaDen);

				var arrow = new Label
				{
					Text = "\uF054",
					FontSize = 14d,
					TextColor = Color.FromHex("#989898"),
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRow(arrow, 0);
				Grid.SetColumn(arrow, 4);
				Grid.SetRowSpan(arrow, 3);
				// The glyph in Text renders as intended only if the FontAwesomeSolid resource
				// names a font that contains it.
				arrow.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
				grid.Children.Add(arrow);

				var content = new StackLayout
				{
					BackgroundColor = Color.White
				};
				content.Children.Add(grid);

				var frame = new Frame
				{
					CornerRadius = 5f,
					HasShadow = false,
					Margin = new Thickness(10d, 5d, 10d, 5d),
					Padding = new Thickness(7d),
					Content = content
				};
				// The frame's enabled state follows each item's IsEnabled property.
				frame.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnabled"));

				return new ViewCell { View = frame };
			}

			/// <summary>
			/// Centers text both ways, binds Text to path with an optional format, and applies the
			/// style under styleKey dynamically, so later changes to that resource are picked up.
			/// </summary>
			private static Label CreateCenteredLabel(string path, string stringFormat, string styleKey)
			{
				var label = new Label
				{
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
				label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
				label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
				return label;
			}
		}
	}
}
