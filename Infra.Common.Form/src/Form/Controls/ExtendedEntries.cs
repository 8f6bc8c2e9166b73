/*
 * Two enums list keyboard return-key actions and input kinds, and several KeyboardTypes members
 * are aliases that share another member's value.
 */
using System;

namespace Infra.Common.Form.Controls
{
    /// <summary>
    /// Search is 0 and therefore the default when none is set.
    /// </summary>
    public enum KeyboardActions
    {
        Search = 0,
        Send,
        Done,
        Go,
        Next
    }

    public enum KeyboardTypes
    {
        Pin = 0,

        Phone,

        Email,

        Url,

        Text,

        Password,

        Decimal,

        Number,

        SignDecimalNumber,

        SignNumber,

        Plain,

        Numeric,

        /// <summary>
        /// The aliases below reuse earlier values, so TextPassword equals Password and
        /// NumericPassword equals Pin (0).
        /// </summary>
        TextPassword = Password,

        NumericPassword = Pin,

        SignedNumber = SignNumber,

        SignedDecimal = SignDecimalNumber
    }
}
