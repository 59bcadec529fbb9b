/*
 * Shows a popup whose label cycles through four messages, three seconds each, until StopLoading
 * cancels the token source that StartLoading's loop checks. The lifecycle overrides keep IsVisible
 * in step with the popup appearing and disappearing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenriRo.Pages
{
    public partial class CustomLoadingPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// The loop increments the key and wraps to 1 at the first missing key, so keys must run
        /// from 1 without gaps.
        /// </summary>
        private readonly Dictionary<int, string> _messages = new Dictionary<int, string>()
        {
            {1, "Processing your request..." },
            {2, "Just a moment..." },
            {3, "Your data is being processed..." },
            {4, "Almost there..." }
        };

        public CustomLoadingPage()
        {
            InitializeComponent();
            IsVisible = false;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public void StartLoading()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                int msgId = 1;

                // Checked only between messages, so the loop can keep running for up to three
                // seconds after StopLoading.
                while (!_cancellationTokenSource.IsCancellationRequested)
                {
                    InfoLabel.Text = _messages[msgId];
                    await Task.Delay(3000);
                    msgId++;

                    // After key 4 the increment gives 5, which is absent, so the next message
                    // shown is key 1 again.
                    if (_messages.ContainsKey(msgId) == false)
                        msgId = 1;
                }

                await Task.Delay(0);
            });
        }

        public void StopLoading()
        {
            _cancellationTokenSource.Cancel();
        }

        protected override void OnAppearing()
        {
            IsVisible = true;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            IsVisible = false;
            base.OnDisappearing();
        }

        protected override void OnDisappearingAnimationBegin()
        {
            IsVisible = false;
            base.OnDisappearingAnimationBegin();
        }

        /// <summary>
        /// Returning false stops a tap outside the popup from closing it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
