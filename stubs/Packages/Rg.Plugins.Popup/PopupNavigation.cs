// Stand-in for Rg.Plugins.Popup's PopupNavigation (Rg.Plugins.Popup.Services): the stack of open
// popups. Push and pop run on the main thread and send the page its Appearing/Disappearing, as the
// platform does when a popup is attached or detached.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, bottom first; a snapshot, safe to read from any thread.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        private readonly object _locker = new object();
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_locker)
                    return _popupStack.ToArray();
            }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return InvokeOnMainThread(() =>
            {
                lock (_locker)
                {
                    if (_popupStack.Contains(page))
                        throw new InvalidOperationException("This page is already in the PopupStack");
                    _popupStack.Add(page);
                }

                if (animate)
                    page.Animation?.Appearing(page.Content);
                ((IPageController)page).SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return InvokeOnMainThread(() =>
            {
                PopupPage page;
                lock (_locker)
                {
                    if (_popupStack.Count == 0)
                        throw new InvalidOperationException("No Page in PopupStack");
                    page = _popupStack[_popupStack.Count - 1];
                    _popupStack.RemoveAt(_popupStack.Count - 1);
                }

                Close(page, animate);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return InvokeOnMainThread(() =>
            {
                PopupPage[] pages;
                lock (_locker)
                {
                    if (_popupStack.Count == 0)
                        throw new InvalidOperationException("No Page in PopupStack");
                    pages = _popupStack.ToArray();
                    _popupStack.Clear();
                }

                // Top first, as they would close one by one.
                for (var i = pages.Length - 1; i >= 0; i--)
                    Close(pages[i], animate);
            });
        }

        private static void Close(PopupPage page, bool animate)
        {
            if (animate)
                page.SendDisappearingAnimationBegin();
            ((IPageController)page).SendDisappearing();
        }

        /// <summary>Runs the action on the main thread (at once when already there); its exception faults the task.</summary>
        private static Task InvokeOnMainThread(Action action)
        {
            var done = new TaskCompletionSource<bool>();

            void Run()
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }

            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(Run);
            else
                Run();
            return done.Task;
        }
    }
}
