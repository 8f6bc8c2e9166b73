// Stand-in for the Plugin.Toast library: our own small replacement, written from the app's use.
// There is no screen here: a toast is written to Console.Out, where the host shows it.
using System;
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
        public void ShowToastMessage(string message, ToastLength length = ToastLength.Short)
        {
            Console.Out.WriteLine("[toast] " + message);
        }
    }
}
