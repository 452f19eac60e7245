/*
 * Tabbed root page that hides its navigation bar, copies the selected tab's title onto itself,
 * relays tab-index requests to subscribers and passes back presses to a platform messaging
 * service.
 */
using Math.Shared.Interface;
using System;
using Xamarin.Forms;

namespace Math.Teacher
{
    public class MainTabbedPage : TabbedPage
    {
        public event Action<int> CurrentChnangingRequested;

        public MainTabbedPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void RaiseCurrentChnangingRequested(int index)
        {
            // Does nothing when no handler is subscribed.
            CurrentChnangingRequested?.Invoke(index);
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            this.Title = CurrentPage?.Title;
        }

        protected override bool OnBackButtonPressed()
        {
            DependencyService.Get<IMessagingManager>().BackApplication();
            // Returning true marks the press handled, so the default back navigation is skipped.
            return true;
        }
    }
}
