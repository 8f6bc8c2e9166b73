/*
 * Names three value kinds, stored as Int16 and numbered from zero.
 */
using System;

namespace Infra.Common.Form.Controls
{
    public enum DataType : Int16
    {
        Text = 0,
        Decimal,
        Interger
    }
}
