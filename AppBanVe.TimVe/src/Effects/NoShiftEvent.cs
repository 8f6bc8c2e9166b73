/*
 * Declares a routing effect identified by a fixed effect id string, and an Entry behavior that
 * subscribes to TextChanged while attached and unsubscribes on detach. Whenever the new text is
 * not blank but contains a non-digit or is exactly "0", the handler drops its last character.
 */
using System.Linq;
using Xamarin.Forms;

namespace AppBanVe.TimVe.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("vn.welsavo.fts.fetms.NoShiftEffect")
        {
        }
    }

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
                bool isNotZero = args.NewTextValue != "0";
                // Setting Text raises TextChanged again, so trimming repeats from the end until
                // the rest is all digits and not "0", e.g. "12a" becomes "12" and "0" becomes
                // empty.
                bool isDigit = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x)) && isNotZero;
                ((Entry)sender).Text = isDigit ? args.NewTextValue
                                  : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }
}
