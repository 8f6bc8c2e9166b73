/*
 * A DatePicker with a nullable DateValue that hides its text by making it transparent when no date
 * is set. The constructor saves the default text color and then blanks it, so a new picker shows
 * nothing until a non-null date arrives. Date and DateValue mirror each other, and each non-null
 * value restores the saved color. The appearance properties are plain properties without change
 * notification.
 */
using System;
using Xamarin.Forms;
 
 
namespace Infra.Common.Form.Controls
{
    public class RoundBorderDatePicker : DatePicker
    {

        public static readonly BindableProperty DateValueProperty =
       BindableProperty.Create(nameof(DateValue), typeof(DateTime?), typeof(DateTime?), null, BindingMode.TwoWay, propertyChanged: onChange);

        /// <summary>
        /// The text color captured at construction, restored whenever DateValue becomes non-null.
        /// </summary>
        private Color _textColor;
        public RoundBorderDatePicker()
        {
            _textColor = TextColor;
            TextColor = Color.Transparent;
        }

        public void setTextColor()
        {
            TextColor = _textColor;
        }
        public int ConerRadius { get; set; }
        public int PadingLeft { get; set; }
        public int PadingTop { get; set; }
        public int PadingBottom { get; set; }
        public int PadingRight { get; set; }
        public Color BgrColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public string LeftIcon { get; set; }
        public int LeftIconPading { get; set; }
        public int LeftIconWidth { get; set; }
        public int LeftIconHeight { get; set; }
        public string RightIcon { get; set; }
        public int RightIconWidth { get; set; }
        public int RightIconHeight { get; set; }
        public int RightIconPading { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Picking a date in the UI changes Date; mirroring it into DateValue fires onChange,
            // which shows the text again.
            if (propertyName == "Date")
            {
                SetValue(DateValueProperty, Date);

            }
        }
        /// <summary>
        /// This runs for every stored change, including bindings that bypass the DateValue setter,
        /// so null always hides the text.
        /// </summary>
        private static void onChange(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
                (bindable as RoundBorderDatePicker).TextColor = Color.Transparent;
            else
                (bindable as RoundBorderDatePicker).setTextColor();
        }

        public DateTime? DateValue
        {
            get { return (DateTime?)GetValue(DateValueProperty); }
            set
            {
                // Null leaves Date unchanged, so the picker keeps its old date but does not show
                // it.
                if (value == null)
                {
                    TextColor = Color.Transparent;
                }
                else
                {
                    TextColor = _textColor;
                    // If Date changes, OnPropertyChanged has already written DateValue, and the
                    // SetValue below stores the same value again.
                    Date = value.Value;
                }
                SetValue(DateValueProperty, value);


            }
        }
    }
}
