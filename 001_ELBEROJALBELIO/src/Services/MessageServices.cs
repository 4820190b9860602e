/*
 * Wraps the Xamarin.Forms MessagingCenter, with MessageServices as the sender type, so parts of
 * the app can pass string-keyed messages, with or without an argument, to each other. Each
 * subscription sends its callback to the UI thread with Device.BeginInvokeOnMainThread. Most named
 * Subscribe helpers first remove this object's earlier handler for the same key and argument type,
 * so calling them again replaces that handler instead of adding a second one. The static footer
 * methods are separate and only set footer flags and colors on a view model.
 */
using System;
using System.Collections.Generic;
using Humanizer;
using ELBERO.JALBELIO.Views.Common;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Common;
using Xamarin.Forms;
using ELBERO.JALBELIO.Helpers;

namespace ELBERO.JALBELIO.Services
{
    /// <summary>
    /// All subscriptions and sends use this instance as sender and subscriber, with no source
    /// filter, so a message sent through any MessageServices object reaches the handlers of every
    /// one; an unsubscribe removes only this object's handlers.
    /// </summary>
    public class MessageServices
    {
        /// <summary>
        /// The callback runs later on the UI thread, not inside the Send call that triggered it; a
        /// null action is accepted and does nothing.
        /// </summary>
        public void SubscribeMessageServices(string key, Action action)
        {
            MessagingCenter.Subscribe<MessageServices>(this, key, (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => { action?.Invoke(); });
            });
        }

        /// <summary>
        /// Receives only sends made with the same TArgs under this key, because MessagingCenter
        /// matches on argument type as well as key.
        /// </summary>
        public void SubscribeMessageServices<TArgs>(string key, Action<TArgs> action)
        {
            MessagingCenter.Subscribe<MessageServices, TArgs>(this, key, (sender, value) =>
            {
                Device.BeginInvokeOnMainThread(() => { action?.Invoke(value); });
            });
        }

        /// <summary>
        /// Removes only the handler that takes no argument; a typed handler under the same key
        /// stays registered.
        /// </summary>
        public void UnsubscribeMessageServices(string key)
        {
            MessagingCenter.Unsubscribe<MessageServices>(this, key);
        }

        public void UnsubscribeMessageServices<TArgs>(string key)
        {
            MessagingCenter.Unsubscribe<MessageServices, TArgs>(this, key);
        }

        /// <summary>
        /// Passes a success sender and a failure sender to CommonServices.ExecuteNetworkActions,
        /// which decides which one runs.
        /// </summary>
        public void BroadcastNetworkStatus()
        {
            CommonServices.ExecuteNetworkActions(() => { SendNetworkConnectivitySuccessMessage(); }, () => { SendNetworkConnectivityFailureMessage(); });
        }

        /// <summary>
        /// Reaches every handler registered with no argument under this key, on any MessageServices
        /// instance; handlers added through this class then queue their work onto the UI thread.
        /// </summary>
        public void Send(string key)
        {
            MessagingCenter.Send(this, key);
        }

        public void Send<TArgs>(string key, TArgs args)
        {
            MessagingCenter.Send(this, key, args);
        }

        private void SendNetworkConnectivitySuccessMessage()
        {
            Send(Constants.NetworkConnectivitySuccessMessage);
        }

        private void SendNetworkConnectivityFailureMessage()
        {
            Send(Constants.NetworkConnectivityFailureMessage);
        }

        /// <summary>
        /// Shows exactly one of the two footers, chosen by Settings.IsOfflinePage; the offline
        /// background and label colors are set in both branches.
        /// </summary>
        public static void ShowAppFooter(ViewModelBase viewModel)
        {
            CommonFunctions.SetFooterColor(Color.Black, "info");
            // The offline branch reads the last sync time from the database; with no sync record
            // (before the first sync or after a reset) the time is left blank.
            if (Settings.IsOfflinePage)
            {
                viewModel.IsOfflineFooterVisible = true;
                viewModel.IsFooterVisible = false;
                var offlineDatetime = App.Database.GetDataSyncDetails()?.LastUpdateDateTime.Humanize();
                viewModel.OfflineFooterText = "offline mode.   last sync: " + offlineDatetime;
            }
            else
            {
                viewModel.IsOfflineFooterVisible = false;
                viewModel.IsFooterVisible = true;
            }
            viewModel.FooterOfflineBackgroundColor = Color.FromRgb(255, 47, 0);
            viewModel.FooterLabelTextColor = Color.Black;
        }

        public static void HideAppFooter(ViewModelBase viewModel)
        {
            // The footer color is reset even when viewModel is null; only the visibility flags
            // need a view model.
            CommonFunctions.SetFooterColor(Color.White, null);
            if (viewModel != null)
            {
                viewModel.IsFooterVisible = false;
                viewModel.IsOfflineFooterVisible = false;
            }
        }

        /// <summary>
        /// These untyped unsubscribes match the untyped subscriptions made by
        /// SubscribeNetworkConnectivityChanges.
        /// </summary>
        public void UnsubscribeNetworkNotifications()
        {
            UnsubscribeMessageServices(Constants.NetworkConnectivitySuccessMessage);
            UnsubscribeMessageServices(Constants.NetworkConnectivityFailureMessage);
        }

        /// <summary>
        /// Registers the same action for both success and failure, so it runs on either result and
        /// gets no argument that says which one occurred.
        /// </summary>
        public void SubscribeNetworkConnectivityChanges<TPageViewModel>(Action action) where TPageViewModel : class
        {
            UnsubscribeNetworkNotifications();
            OnNetWorkConnectivitySuccess<TPageViewModel>(action);
            OnNetWorkConnectivityError<TPageViewModel>(action);
        }

        private void OnNetWorkConnectivitySuccess<TPageViewModel>(Action action) where TPageViewModel : class
        {
            SubscribeMessageServices(Constants.NetworkConnectivitySuccessMessage, action);
        }

        private void OnNetWorkConnectivityError<TPageViewModel>(Action action) where TPageViewModel : class
        {
            SubscribeMessageServices(Constants.NetworkConnectivityFailureMessage, action);
        }

        /// <summary>
        /// Nothing is shown unless some MessageServices instance has already called
        /// SubscribeErrorPage, because this only sends the message.
        /// </summary>
        public void RedirectToErrorPage(INavigation navigation, List<string> errorMessages = null)
        {
            ErrorPageViewModel viewModel = ErrorPageViewModel.Create(navigation, errorMessages);
            MessagingCenter.Send(this, Constants.ErrorPage, viewModel);
        }

        public void SubscribeErrorPage()
        {
            UnsubscribeErrorPage();
            MessagingCenter.Subscribe<MessageServices, ErrorPageViewModel>(this, Constants.ErrorPage, (sender, viewModel) =>
            {
                // The new ErrorPage is built with no arguments; the view model is used here only
                // for its navigation, and the modal is pushed without animation.
                Device.BeginInvokeOnMainThread(() => { viewModel.navigation.PushModalAsync(new NavigationPage(new ErrorPage()), false); });
            });
        }

        public void UnsubscribeErrorPage()
        {
            MessagingCenter.Unsubscribe<MessageServices, ErrorPageViewModel>(this, Constants.ErrorPage);
        }

        public void SubscribeVideoRotationChanges(Action<bool> action)
        {
            // The typed unsubscribe matches the bool handler; an untyped one would leave the old
            // handler registered.
            UnsubscribeMessageServices<bool>(Constants.OrientationKey);
            SubscribeMessageServices(Constants.OrientationKey, action);
        }

        public void SubscribeVideoUrlChanges(Action<string> action)
        {
            // The typed unsubscribe is needed here because the handler takes a string; an untyped
            // unsubscribe would leave the old one registered.
            UnsubscribeMessageServices<string>(Constants.VideoUrlChangeKey);
            SubscribeMessageServices(Constants.VideoUrlChangeKey, action);
        }

        public void SubscribeDesignerTabChanges(Action action)
        {
            // This key takes no argument, so the untyped unsubscribe matches.
            UnsubscribeMessageServices(Constants.DesignerTabKey);
            SubscribeMessageServices(Constants.DesignerTabKey, action);
        }

        /// <summary>
        /// This overload and the untyped one below can both be registered on the same key; a send
        /// that carries a view model reaches only this one.
        /// </summary>
        public void SubscribePushNotificationLaunch(Action<AppLaunchOptionsViewModel> action)
        {
            UnsubscribeMessageServices<AppLaunchOptionsViewModel>(Constants.PushNotificationLaunchKey);
            SubscribeMessageServices(Constants.PushNotificationLaunchKey, action);
        }

        /// <summary>
        /// Removes only the untyped handler, so a handler added through the typed overload above
        /// stays registered.
        /// </summary>
        public void SubscribePushNotificationLaunch(Action action)
        {
            UnsubscribeMessageServices(Constants.PushNotificationLaunchKey);
            SubscribeMessageServices(Constants.PushNotificationLaunchKey, action);
        }

        /// <summary>
        /// Same as the typed push overload, except that the caller supplies the key.
        /// </summary>
        public void SubscribeiOSShareLaunch(string key, Action<AppLaunchOptionsViewModel> action)
        {
            UnsubscribeMessageServices<AppLaunchOptionsViewModel>(key);
            SubscribeMessageServices(key, action);
        }

        /// <summary>
        /// Untyped form with a key from the caller; a typed handler under the same key is left in
        /// place.
        /// </summary>
        public void SubscribeShareLaunch(string key, Action action)
        {
            UnsubscribeMessageServices(key);
            SubscribeMessageServices(key, action);
        }
    }
}
