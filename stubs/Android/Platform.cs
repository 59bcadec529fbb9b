// Stand-in for Xamarin.Forms' Android Platform and the page renderers it creates: which page the
// phone shows (the top modal page, or the main page down to its current page; the flyout while it
// is open), enabling shown pages for the platform (IsPlatformEnabled), Appearing and Disappearing,
// alerts (Page.AlertSignalName), focus and scroll requests, and the back key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Platform : MessageQueue.IIdleHandler, IDisposable
    {
        readonly Activity _activity;
        readonly Application _application;
        readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        readonly List<Page> _appeared = new List<Page>();
        readonly List<Page> _enabled = new List<Page>();
        readonly ConditionalWeakTable<VisualElement, object> _renderers = new ConditionalWeakTable<VisualElement, object>();
        VisualElement _focused;
        bool _disposed;

        internal Platform(Activity activity, Application application)
        {
            _activity = activity;
            _application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, arguments) => _alerts.Add(arguments));
            Looper.MainLooper.Queue.AddIdleHandler(this);
        }

        /// <summary>The open alert (the first of those waiting), or null.</summary>
        public AlertArguments CurrentAlert => _alerts.FirstOrDefault();

        /// <summary>The page on top: the last modal page, or the main page.</summary>
        public Page TopPage => _application.NavigationProxy.ModalStack.LastOrDefault() ?? _application.MainPage;

        /// <summary>The page the user sees and touches.</summary>
        public Page CurrentPage => Leaf(TopPage);

        public VisualElement FocusedElement => _focused;

        public void AnswerAlert(bool accept)
        {
            var alert = _alerts[0];
            _alerts.RemoveAt(0);
            alert.SetResult(accept);
        }

        /// <summary>Moves the focus, as a touch on an input view or the app's Focus()/Unfocus() does.</summary>
        public void SetFocus(VisualElement element)
        {
            if (_focused == element)
                return;
            var old = _focused;
            _focused = element;
            if (old != null)
                ((IElementController)old).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            if (element != null)
                ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>
        /// The back key: an open alert is cancelled, an open side menu (drawer) closes, a modal page
        /// handles it or is popped, else the main page handles it.
        /// </summary>
        public bool SendBackButtonPressed()
        {
            if (_alerts.Count > 0)
            {
                AnswerAlert(false);
                return true;
            }
            if (TopPage is FlyoutPage flyoutPage && flyoutPage.IsPresented)
            {
                flyoutPage.IsPresented = false;
                return true;
            }
            var modals = _application.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                    _application.NavigationProxy.PopModalAsync();
                return true;
            }
            return _application.MainPage?.SendBackButtonPressed() ?? false;
        }

        /// <summary>Whenever the main thread runs out of work, the shown pages are brought up to date.</summary>
        bool MessageQueue.IIdleHandler.QueueIdle()
        {
            if (_disposed)
                return false;
            UpdatePages();
            return true;
        }

        /// <summary>Enables and sends Appearing to the pages now shown, Disappearing to those no longer shown.</summary>
        public void UpdatePages()
        {
            var shown = new List<Page>();
            AddShown(TopPage, shown);
            var all = new List<Page>();
            AddAll(_application.MainPage, all);
            foreach (var modal in _application.NavigationProxy.ModalStack)
                AddAll(modal, all);

            foreach (var page in _appeared.Where(p => !shown.Contains(p)).ToList())
            {
                _appeared.Remove(page);
                ((IPageController)page).SendDisappearing();
            }
            foreach (var page in _enabled.Where(p => !all.Contains(p)).ToList())
            {
                _enabled.Remove(page);
                page.IsPlatformEnabled = false;
            }
            foreach (var page in shown)
            {
                if (!_enabled.Contains(page))
                {
                    _enabled.Add(page);
                    page.IsPlatformEnabled = true;
                }
                if (!_appeared.Contains(page))
                {
                    _appeared.Add(page);
                    ((IPageController)page).SendAppearing();
                }
            }
            if (TopPage != null)
                CreateRenderers(TopPage);
        }

        public void Dispose()
        {
            _disposed = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        static Page Leaf(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyoutPage:
                    return Leaf(flyoutPage.IsPresented ? flyoutPage.Flyout : flyoutPage.Detail);
                case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                    return Leaf(navigationPage.CurrentPage);
                default:
                    return page;
            }
        }

        static void AddShown(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                AddShown(flyoutPage.Flyout, pages);
                AddShown(flyoutPage.Detail, pages);
            }
            else if (page is NavigationPage navigationPage)
                AddShown(navigationPage.CurrentPage, pages);
        }

        static void AddAll(Page page, List<Page> pages)
        {
            if (page == null)
                return;
            pages.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                AddAll(flyoutPage.Flyout, pages);
                AddAll(flyoutPage.Detail, pages);
            }
            else if (page is NavigationPage navigationPage)
            {
                foreach (var child in navigationPage.Navigation.NavigationStack)
                    AddAll(child, pages);
            }
        }

        /// <summary>What the renderers of the shown elements do for focus and scroll requests.</summary>
        void CreateRenderers(Element element)
        {
            if (element is VisualElement visualElement && !_renderers.TryGetValue(visualElement, out _))
            {
                _renderers.Add(visualElement, null);
                visualElement.FocusChangeRequested += OnFocusChangeRequested;
                if (visualElement is ScrollView scrollView)
                    scrollView.ScrollToRequested += OnScrollToRequested;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                CreateRenderers(child);
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            if (e.Focus)
                SetFocus(element);
            else if (_focused == element)
                SetFocus(null);
            e.Result = true;
        }

        static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var scrollView = (ScrollView)sender;
            var position = e.Mode == ScrollToMode.Element
                ? scrollView.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                : new Point(e.ScrollX, e.ScrollY);
            scrollView.SetScrolledPosition(position.X, position.Y);
            scrollView.SendScrollFinished();
        }
    }
}
