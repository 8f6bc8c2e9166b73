// Stand-in for the Plugin.InputKit library (Plugin.InputKit.Shared.Controls.RadioButton): our own small
// replacement, written from the app's use.
using System;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    /// <summary>
    /// A mark "( )" or "(x)" and a caption; a tap checks it. Checked is raised on every change of
    /// IsChecked, checking and clearing alike.
    /// </summary>
    public class RadioButton : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadioButton)b).OnIsCheckedChanged((bool)n));

        readonly Label mark = new Label { Text = "( )", VerticalOptions = LayoutOptions.Center };
        readonly Label caption = new Label { VerticalOptions = LayoutOptions.Center };

        public event EventHandler Checked;

        public RadioButton()
        {
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { mark, caption } };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (IsEnabled) IsChecked = true; }) });
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => caption.Text;
            set => caption.Text = value;
        }

        public double TextFontSize
        {
            get => caption.FontSize;
            set => caption.FontSize = value;
        }

        /// <summary>Colour of the mark.</summary>
        public Color Color
        {
            get => mark.TextColor;
            set => mark.TextColor = value;
        }

        void OnIsCheckedChanged(bool value)
        {
            mark.Text = value ? "(x)" : "( )";
            if (value && Parent is RadioButtonGroupView group) group.Select(this);
            Checked?.Invoke(this, EventArgs.Empty);
        }
    }
}
