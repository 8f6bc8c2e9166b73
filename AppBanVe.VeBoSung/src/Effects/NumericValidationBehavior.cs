/*
 * Entry behavior that checks the text on every change and keeps it only if it is all digits and is
 * not a lone "0". Any other text has its last character dropped. Attaching subscribes the handler,
 * and detaching removes it.
 */
using System.Linq;
using Xamarin.Forms;

namespace AppBanVe.VeBoSung.Effects
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }


        static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // Example: "12a" becomes "12". "0" becomes "", which the whitespace check then
                // leaves alone. The shortened text raises TextChanged again, so the check repeats
                // on it.
                bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x)) && args.NewTextValue != "0"; //Make sure all characters are numbers

                ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }
}
