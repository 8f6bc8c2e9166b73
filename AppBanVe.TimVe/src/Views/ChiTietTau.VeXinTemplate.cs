/*
 * Builds the tile shown for one held seat and hands it out as a DataTemplate that creates fresh
 * controls for each item. Each tile is a fixed grid of 45 by 56 units with an image filling both
 * columns, a corner icon, and two captioned labels for "ToaSo" and "ChoSoText" that show or hide
 * with "IsShowContent". A tap anywhere on the tile sends the seat item to the page's NhaVeCommand.
 */
using AppBanVe.Common;
using AppBanVe.TimVe.ViewModels;
using FFImageLoading.Forms;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppBanVe.TimVe.Views
{
    public partial class ChiTietTau : ContentPage
    {
        /// <summary>
        /// Builds the tile for one held seat; the template's binding context is the seat item, so
        /// plain paths like "ToaSo" and "IsShowContent" resolve against it.
        /// </summary>
        private DataTemplate CreateVeXinTemplate()
        {
            // The lambda runs once per item, so each tile gets its own tap recognizer, grid and
            // spans rather than sharing instances.
            return new DataTemplate(() =>
            {
                var tap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // The tile's binding context is the seat item, so the command is reached through
                // the element named "chitiettau" and its BindingContext instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.NhaVeCommand", source: FindByName("chitiettau")));
                // The path "." passes the whole seat item as the command parameter, not a single
                // property of it.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var grid = new Grid();
                // A single 45-unit row and two 28-unit columns give the tile a fixed 45 by 56
                // footprint.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(28) });

                var anhToa = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFill,
                    Source = "toa_cho"
                };
                Grid.SetRow(anhToa, 0);
                Grid.SetColumn(anhToa, 0);
                // Spanning both columns makes the image the full background. It is added first
                // because later grid children draw on top of earlier ones.
                Grid.SetColumnSpan(anhToa, 2);
                grid.Children.Add(anhToa);

                var icon = new Label
                {
                    Text = "\uF057",
                    FontSize = 11,
                    TextColor = Color.FromHex("#CCCCCC"),
                    Margin = new Thickness(0, -3, -3, 0),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };
                // The font family comes from the "FontAwesomeSolid" resource at runtime, which the
                // glyph text needs in order to render as an icon.
                icon.SetDynamicResource(Label.FontFamilyProperty, "FontAwesomeSolid");
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 0);
                // Spanning both columns with End and Start options plus the negative margin pins
                // the icon to the top-right corner, nudged slightly past the edge.
                Grid.SetColumnSpan(icon, 2);
                grid.Children.Add(icon);

                var toaSoSpan = new Span
                {
                    FontSize = 12,
                    TextColor = Color.FromHex("#4A4A4A")
                };
                // Only the number span is bound. The caption spans are fixed text.
                toaSoSpan.SetBinding(Span.TextProperty, new Binding("ToaSo"));
                var toaText = new FormattedString();
                toaText.Spans.Add(new Span { Text = "Toa", TextColor = Color.FromHex("#9B9B9B"), FontSize = 8 });
                // The newline span stacks the small grey caption above the bound value.
                toaText.Spans.Add(new Span { Text = "\n" });
                toaText.Spans.Add(toaSoSpan);

                var toaLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 0, 5),
                    FormattedText = toaText
                };
                // Only the two text labels follow "IsShowContent". The image and icon stay visible
                // either way.
                toaLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowContent"));
                Grid.SetRow(toaLabel, 0);
                Grid.SetColumn(toaLabel, 0);
                grid.Children.Add(toaLabel);

                var choSoSpan = new Span
                {
                    FontSize = 12,
                    TextColor = Color.FromHex("#4A4A4A")
                };
                choSoSpan.SetBinding(Span.TextProperty, new Binding("ChoSoText"));
                var choText = new FormattedString();
                choText.Spans.Add(new Span { Text = "Chỗ", TextColor = Color.FromHex("#9B9B9B"), FontSize = 8 });
                choText.Spans.Add(new Span { Text = "\n" });
                choText.Spans.Add(choSoSpan);

                var choLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 5),
                    FormattedText = choText
                };
                choLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowContent"));
                Grid.SetRow(choLabel, 0);
                // The seat label sits in the second column and has a 5-unit right margin, which
                // the car label in the first column lacks.
                Grid.SetColumn(choLabel, 1);
                grid.Children.Add(choLabel);

                var stack = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                // The recognizer is attached to the outer stack, so a tap on any part of the tile,
                // image included, fires the command.
                stack.GestureRecognizers.Add(tap);
                stack.Children.Add(grid);
                return stack;
            });
        }
    }
}
