/*
 * Keeps an Entry's text to digits only and rejects a lone "0", subscribing on attach and
 * unsubscribing on detach.
 */
using System.Linq;
using Xamarin.Forms;

namespace AppBanVe.Report.Effects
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
                // Invalid text loses only its last character, so "12a" becomes "12" and "0"
                // becomes empty. Setting Text raises TextChanged again, which rechecks the
                // shortened text; whitespace-only text is left alone.
                bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x)) && args.NewTextValue != "0"; //Make sure all characters are numbers
                ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }
}
