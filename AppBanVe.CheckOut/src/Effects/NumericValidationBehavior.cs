/*
 * Entry behavior that listens to TextChanged only while attached and keeps the text a run of
 * digits other than the single value "0". Any non-blank text that fails the check is written back
 * with its last character removed.
 */
using Infra.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace AppBanVe.CheckOut.Effects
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
                // Only the last character is dropped, and writing Text raises TextChanged again,
                // so a bad value shrinks until it passes or is blank: "a12" becomes "a1", then
                // "a", then "". "0" becomes "", while "00" passes.
                bool isValid = args.NewTextValue.ToCharArray().All(x => Char.IsDigit(x)) && args.NewTextValue != "0"; //Make sure all characters are numbers && not "0"
                ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);

            }
        }
    }
}
