/*
 * Builds the DataTemplate for the ChiTietTau page's list of cars. Each cell stacks a small
 * connector drawing above a rounded frame whose label text, text color and background come from
 * bindings on the item. The label style comes from FindStaticResource, which checks page resources
 * before application resources.
 */
using Xamarin.Forms;

namespace AppBanVe.TimVe.Views
{
    public partial class ChiTietTau : ContentPage

    {
        private DataTemplate CreateToaTemplate()
        {
            // The factory runs once per created cell, so each row gets its own view tree and no
            // views are shared between rows.
            return new DataTemplate(() =>
            {
                var separatorLeft = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 4d,
                    Color = Color.FromRgb(240, 240, 240)
                };

                var separatorRight = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 4d,
                    Color = Color.FromRgb(240, 240, 240)
                };

                // SpaceEvenly spreads the two 4-wide bars evenly across a 20-high strip, giving
                // two light vertical bars.
                var separators = new FlexLayout
                {
                    JustifyContent = FlexJustify.SpaceEvenly,
                    HeightRequest = 20d
                };
                separators.Children.Add(separatorLeft);
                separators.Children.Add(separatorRight);

                var connector = new BoxView
                {
                    Color = Color.FromRgb(240, 240, 240)
                };
                AbsoluteLayout.SetLayoutFlags(connector, AbsoluteLayoutFlags.None);
                // With flags None the rectangle is in absolute units: a 20 by 2 bar at x 15, y 12,
                // lying across the strip partway down.
                AbsoluteLayout.SetLayoutBounds(connector, new Rectangle(15d, 12d, 20d, 2d));

                // The negative vertical margin of 10 lets the connector extend 10 units past its
                // top and bottom, so it overlaps neighbouring content.
                var connectorLayout = new AbsoluteLayout
                {
                    Margin = new Thickness(0d, -10d)
                };
                connectorLayout.Children.Add(separators);
                connectorLayout.Children.Add(connector);

                var toaLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0d, 5d, 5d, 5d),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                toaLabel.SetBinding(Label.TextProperty, "ToaSo");
                // If the key is missing or the resource is not a Style, the cast yields null and
                // the label keeps its default look.
                toaLabel.Style = FindStaticResource("MedBold") as Style;
                toaLabel.SetBinding(Label.TextColorProperty, "ToaSoTextColor");

                var toaContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // The color sits on the inner stack, and the frame clips to its bounds so the
                // color follows the 10 corner radius.
                toaContent.SetBinding(VisualElement.BackgroundColorProperty, "SelectedColor");
                toaContent.Children.Add(toaLabel);

                var toaFrame = new Frame
                {
                    CornerRadius = 10f,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d, 3d),
                    Content = toaContent
                };

                var toaRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 65d
                };
                toaRow.Children.Add(toaFrame);

                var root = new StackLayout();
                root.Children.Add(connectorLayout);
                root.Children.Add(toaRow);

                return new ViewCell { View = root };
            });
        }

        private object FindStaticResource(string key)
        {
            // A page resource wins over an application resource with the same key. Null is
            // returned when neither has it.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
