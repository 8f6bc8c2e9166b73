/*
 * Entry behavior that, on each text change, keeps text made only of digits and other than "0", and
 * otherwise drops the last character.
 */
using System.Linq;
using Xamarin.Forms;

namespace Infra.Common.Effects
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
                // Setting Text raises TextChanged again, so trimming repeats until the text is
                // valid or empty: "a5" becomes "a", then "". A valid value is written back
                // unchanged.
                bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x)) && args.NewTextValue!="0"; //Make sure all characters are numbers
                ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }
}
