/*
 * Restricts an Entry to digits and '-' by checking the whole text after each change.
 */
using System.Linq;
using Xamarin.Forms;

namespace AppBanVe.Common.Helpers
{
    public class NumericExtendValidationBehavior : Behavior<Entry>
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
                // If any character is invalid, only the last one is dropped. For example, "12a"
                // becomes "12", which assumes the bad character was just typed at the end.
                bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x) || x == '-'); //Make sure all characters are digits or '-'
                ((Entry)sender).Text = isValid
                    ? args.NewTextValue
                    : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }
}
