// Stand-in for AndHUD (namespace AndroidHUD): a status overlay over the current activity, with a
// spinner or a progress value, and toasts. The phone shows the current status on its screen.
using System;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace AndroidHUD
{
    public enum MaskType
    {
        None = 1,
        Clear = 2,
        Black = 3
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        int _shown;

        /// <summary>The status shown now, or null when the overlay is hidden.</summary>
        public string CurrentStatus { get; private set; }

        /// <summary>The progress shown with the status (0-100), or -1 for a spinner.</summary>
        public int CurrentProgress { get; private set; } = -1;

        /// <summary>Black dims the screen and blocks touches, Clear blocks them only, None lets them through.</summary>
        public MaskType CurrentMaskType { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null)
        {
            int shown = ++_shown;
            CurrentStatus = status ?? string.Empty;
            CurrentProgress = progress;
            CurrentMaskType = maskType;
            if (timeout.HasValue)
                new Handler(Looper.MainLooper).PostDelayed(() => { if (shown == _shown) Dismiss(context); }, (long)timeout.Value.TotalMilliseconds);
        }

        public void Dismiss(Context context = null)
        {
            _shown++;
            CurrentStatus = null;
            CurrentProgress = -1;
        }

        /// <summary>A message without spinner that goes away by itself after the timeout.</summary>
        public void ShowToast(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, bool centered = true)
        {
            Toast.MakeText(context, status, timeout > TimeSpan.FromSeconds(2) ? ToastLength.Long : ToastLength.Short).Show();
        }
    }
}
