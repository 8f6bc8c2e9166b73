// Stand-in for the Plugin.Toast library: our own small replacement, written from the app's use.
// There is no screen here: a toast is written to Console.Out, where the host shows it, and the last
// ones are kept in Messages.
using System;
using System.Collections.Generic;
using Plugin.Toast.Abstractions;

namespace Plugin.Toast.Abstractions
{
    public enum ToastLength
    {
        Short,
        Long
    }
}

namespace Plugin.Toast
{
    public static class CrossToastPopUp
    {
        public static ToastPopUp Current { get; } = new ToastPopUp();
    }

    public class ToastPopUp
    {
        const int Kept = 20;
        readonly List<string> messages = new List<string>();

        /// <summary>The last toasts shown, the oldest first.</summary>
        public IReadOnlyList<string> Messages
        {
            get { lock (messages) return messages.ToArray(); }
        }

        public void ShowToastMessage(string message, ToastLength length = ToastLength.Short)
        {
            lock (messages)
            {
                messages.Add(message);
                if (messages.Count > Kept) messages.RemoveAt(0);
            }
            Console.Out.WriteLine("[toast] " + message);
        }
    }
}
