namespace Infra.Common.Form.Controls
{
    /// <summary>
    /// The input control that last received focus; the Android activity reads it to decide
    /// whether the keyboard stays open.
    /// </summary>
    public static class FocusControl
    {
        public static object FocusedObject { get; set; }
    }
}
