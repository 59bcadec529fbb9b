// Stand-in for Android.Widget.Toast: a short message over the app; the phone prints each one shown.
using System;
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        /// <summary>Raised for every toast shown; the phone prints it.</summary>
        public static event EventHandler<Toast> Shown;

        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show() => Shown?.Invoke(this, this);
    }
}
