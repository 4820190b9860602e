using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Views;
using ELBERO.JALBELIO.Views.Common;
using ELBERO.JALBELIO.Views.JALBELIO;
using PelriVan;
using PelriVan.Client.Objects;
using Plugin.DeviceOrientation;
using Polly;
using SQLite;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Services
{
    public class CommonServices
    {
        /// <summary>
        /// This is a per-instance re-entry guard. Two CommonServices instances do not block each
        /// other.
        /// </summary>
        private bool isBtnDisabled;
        /// <summary>
        /// This is a static guard shared by every caller, so one running tap blocks taps everywhere
        /// until it finishes.
        /// </summary>
        private static bool isTapRunning;
        /// <summary>
        /// This becomes false once the user confirms exit, so later back presses return false
        /// without showing the dialog again.
        /// </summary>
        private static bool canClose = true;

        private static MessageServices messageServices;
        private static JALBELIOServices jalbelioServices;

        /// <summary>
        /// Each construction replaces the static services used by the static methods. Static calls
        /// made before any instance exists find them null.
        /// </summary>
        public CommonServices()
        {
            messageServices = new MessageServices();
            jalbelioServices = new JALBELIOServices();
        }

        public static string GetApplicationVersion()
        {
            return DependencyService.Get<IPlatformVersionInfo>().GetVersionInfo();
        }

        public static string GetOsInfo()
        {
            return DeviceInfoService.OsInfo;
        }

        /// <summary>
        /// Captures the exception to pelrivan asynchronous.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="customValues">The custom values.</param>
        /// <returns></returns>
        public static async Task CaptureExceptionToPelriVanAsync(Exception exception = null, string subject = null, Dictionary<string, string> customValues = null)
        {
            // Cancelled tasks are never reported, so user cancellation or a timeout that ends in
            // TaskCanceledException leaves no trace in the remote log.
            if (exception is TaskCanceledException)
            {
                return;
            }

            // Only the inner exception's message is checked. A timeout or unreachable-network
            // message on the outer exception itself does not suppress logging.
            var exceptionMessage = exception?.InnerException?.Message;

            // Connectivity failures are dropped because they depend on the device's network and
            // would flood the log. Since && binds tighter than ||, each Contains has its own null
            // check.
            if (!string.IsNullOrEmpty(exceptionMessage) && exceptionMessage.Contains("Connection timed out") || (exceptionMessage != null && exceptionMessage.Contains("Network is unreachable")))
            {
                return;
            }

            // Logging needs both a live connection and the server-controlled flag.
            // OnConnectWithBaseSuccessAsync sets that flag from each successful handshake.
            if (NetworkConnectivity.IsConnected() && Settings.LogErrorsToPelriVan)
            {
                await PelriVanHandler.Instance.LogErrorAsync(exception, subject, customValues);
            }
        }

        /// <summary>
        /// Tries the API safe execution asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func">The function.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="customValues">The custom values.</param>
        /// <returns></returns>
        public static async Task<RequestResult<T>> TryApiSafeExecutionAsync<T>(Func<Task<RequestResult<T>>> func, string subject = null, Dictionary<string, string> customValues = null)
            where T : class
        {
            try
            {
                // Polly runs the call once and then retries up to 3 more times, waiting a fixed 1
                // second before each retry, so a failing call costs about 3 seconds before the
                // last exception reaches the catch below. A null func makes the awaited task null,
                // and that failure is retried like any other.
                return await Policy
                    .Handle<Exception>()
                    .WaitAndRetryAsync(
                        3,
                        retryAttempt => TimeSpan.FromSeconds(1))
                    .ExecuteAsync(async () => await func?.Invoke());
            }
            catch (Exception exception)
            {
                // Once the retries are used up, the failure is logged and turned into an
                // unexpected-error result. Callers therefore get a RequestResult back and no
                // exception, and HandleRequestResultErrors later routes that result to the error
                // page.
                await CaptureExceptionToPelriVanAsync(exception, subject, customValues);
                return RequestResult<T>.NewUnexpectedError();
            }
        }

        /// <summary>
        /// Executes the request result actions.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestResult">The request result.</param>
        /// <param name="navigation">The navigation.</param>
        /// <param name="successAction">The success action.</param>
        public static void ExecuteRequestResultActions<T>(
            RequestResult<T> requestResult,
            INavigation navigation,
            Action successAction)
            where T : class
        {
            if (requestResult.HasError)
            {
                HandleRequestResultErrors(requestResult, navigation);

                return;
            }

            successAction?.Invoke();
        }

        /// <summary>
        /// Executes the request result actions asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestResult">The request result.</param>
        /// <param name="navigation">The navigation.</param>
        /// <param name="successAction">The success action.</param>
        /// <returns></returns>
        public static async Task ExecuteRequestResultActionsAsync<T>(
            RequestResult<T> requestResult,
            INavigation navigation,
            Func<Task> successAction)
            where T : class
        {
            if (requestResult.HasError)
            {
                HandleRequestResultErrors(requestResult, navigation);

                return;
            }

            await successAction?.Invoke();
        }

        /// <summary>
        /// Handles the request result errors.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestResult">The request result.</param>
        /// <param name="navigation">The navigation.</param>
        public static void HandleRequestResultErrors<T>(RequestResult<T> requestResult, INavigation navigation)
            where T : class
        {
            var errorMessages = requestResult.ErrorMessages;

            // Only the unexpected-error marker leads to the error page. All other messages are
            // shown in one alert.
            if (errorMessages.Contains(Constants.UnexpectedErrorMessage))
            {
                messageServices.RedirectToErrorPage(navigation, errorMessages);

                return;
            }

            DisplayCustomErrorsAsync(errorMessages);
        }

        public static async void DisplayCustomErrorsAsync(List<string> errorMessages)
        {
            // This is async void, so callers cannot await the alert, and any exception it throws
            // is not passed back to them.
            await Application.Current.MainPage.DisplayAlert("Errors", errorMessages.Aggregate(), "Ok");
        }

        /// <summary>
        /// Closes the application.
        /// </summary>
        public static void CloseApp()
        {
            DependencyService.Get<ICloseApplication>().CloseApp();
        }

        /// <summary>
        /// Executes the network actions.
        /// </summary>
        /// <param name="noNetworkAction">The no network action.</param>
        /// <param name="networkAction">The network action.</param>
        public static void ExecuteNetworkActions(Action noNetworkAction = null, Action networkAction = null)
        {
            if (NetworkConnectivity.IsConnected())
            {
                networkAction?.Invoke();
            }
            else
            {
                noNetworkAction?.Invoke();
            }
        }

        /// <summary>
        /// Executes the network actions asynchronous.
        /// </summary>
        /// <param name="noNetworkAction">The no network action.</param>
        /// <param name="networkAction">The network action.</param>
        public static async Task ExecuteNetworkActionsAsync(Action noNetworkAction = null, Func<Task> networkAction = null)
        {
            if (NetworkConnectivity.IsConnected())
            {
                await (networkAction?.Invoke() ?? Task.CompletedTask);
            }
            else
            {
                noNetworkAction?.Invoke();
            }
        }

        /// <summary>
        /// Executes the network action asynchronous.
        /// </summary>
        /// <param name="networkAction">The network action.</param>
        public static async Task ExecuteNetworkActionAsync(Func<Task> networkAction = null)
        {
            if (NetworkConnectivity.IsConnected())
            {
                await networkAction?.Invoke();
            }
        }

        /// <summary>
        /// Executes the no network action.
        /// </summary>
        /// <param name="noNetworkAction">The no network action.</param>
        public static void ExecuteNoNetworkAction(Action noNetworkAction = null)
        {
            if (!NetworkConnectivity.IsConnected())
            {
                noNetworkAction?.Invoke();
            }
        }

        /// <summary>
        /// Initializes the load data asynchronous.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="func">The function.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="customValues">The custom values.</param>
        /// <returns></returns>
        public async Task InitializeLoadDataAsync(ViewModelBase viewModel, Func<Task> func, string subject = null, Dictionary<string, string> customValues = null)
        {
            MessageServices.HideAppFooter(viewModel);

            // The view model starts in the disconnected state with the footer hidden. It only
            // leaves that state after the connectivity check below succeeds.
            viewModel.IsNotBusy = true;
            viewModel.IsNotConnected = true;
            viewModel.IsConnected = false;
            // With IsNotConnected just set to true, this always evaluates to false at this point.
            viewModel.IsNotBusyAndConnected = viewModel.IsNotBusy && !viewModel.IsNotConnected;

            var isConnected = NetworkConnectivity.IsConnected();

            if (isConnected)
            {
                viewModel.IsNotConnected = !isConnected;
                viewModel.IsConnected = isConnected;

                viewModel = await LoadDataAsync(func, viewModel, subject, customValues);
            }
            else
            {
                // The footer is shown only when offline. While connected it stays hidden from the
                // first step of this method.
                MessageServices.ShowAppFooter(viewModel);
            }
        }

        /// <summary>
        /// Loads the data asynchronous.
        /// </summary>
        /// <param name="func">The function.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="customValues">The custom values.</param>
        /// <returns></returns>
        private async Task<ViewModelBase> LoadDataAsync(Func<Task> func, ViewModelBase viewModel, string subject = null, Dictionary<string, string> customValues = null)
        {
            try
            {
                viewModel.IsBusy = true;

                await func?.Invoke();

                viewModel.IsBusy = false;
                viewModel.IsNotBusyAndConnected = true;
            }
            catch (Exception exception)
            {
                // The busy flags are reset on failure too, so the page is never stuck in the busy
                // state. The exception is logged and not rethrown.
                viewModel.IsBusy = false;
                viewModel.IsNotBusyAndConnected = true;

                await CaptureExceptionToPelriVanAsync(exception, subject, customValues);
            }

            return viewModel;
        }

        /// <summary>
        /// Executes the command action.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="func">The function.</param>
        public async Task ExecuteCommandActionAsync(ViewModelBase viewModel, Func<Task> func)
        {
            if (isBtnDisabled)
            {
                return;
            }

            // If func throws, LoadDataAsync swallows the exception, so this flag is always cleared
            // afterwards. The exception is the case where the offline path itself throws.
            isBtnDisabled = true;

            await InitializeLoadDataAsync(viewModel, func);

            isBtnDisabled = false;
        }

        /// <summary>
        /// Executes the tap gesture asynchronous.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public static async Task ExecuteTapGestureAsync(Func<Task> action)
        {
            if (isTapRunning)
            {
                return;
            }

            // Cleared in finally, so an action that throws does not leave every later tap ignored.
            isTapRunning = true;

            try
            {
                await action?.Invoke();
            }
            finally
            {
                isTapRunning = false;
            }
        }

        /// <summary>
        /// Checks the null asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestResult">The request result.</param>
        /// <returns></returns>
        public static async Task<RequestResult<T>> CheckNullAsync<T>(RequestResult<T> requestResult) where T : class
        {
            // A null result becomes an unexpected error, so downstream code can read HasError
            // without a null check.
            return requestResult == null ? RequestResult<T>.NewUnexpectedError() : await Task.FromResult(requestResult);
        }

        /// <summary>
        /// Called when [back button pressed].
        /// </summary>
        /// <returns></returns>
        public static bool OnBackButtonPressed()
        {
            // The return value tells the platform whether the back press was handled. While
            // canClose is true the dialog opens and the press is consumed.
            if (canClose)
            {
                ShowExitDialog();
            }

            return canClose;
        }

        /// <summary>
        /// Gets the display options.
        /// </summary>
        /// <returns></returns>
        public static Dictionary<eDisplayType, string> GetDisplayOptions()
        {
            return new Dictionary<eDisplayType, string>
            {
                {eDisplayType.Date, eDisplayType.Date.GetDescription().ToUpperString()},
                {eDisplayType.Designer, eDisplayType.Designer.GetDescription().ToUpperString()},
            };
        }

        /// <summary>
        /// Shows the exit dialog.
        /// </summary>
        private static async void ShowExitDialog()
        {
            // This is async void, so OnBackButtonPressed returns before the user answers.
            var response = await Application.Current.MainPage.DisplayAlert("Confirm", "Do you really want to exit?", "Yes", "No");

            if (!response)
            {
                return;
            }

            // canClose is set before closing so that a back press arriving during shutdown does
            // not reopen the dialog.
            canClose = false;
            CloseApp();
        }

        /// <summary>
        /// Sets the venue page.
        /// </summary>
        public static void SetVenuePage()
        {
            Application.Current.MainPage = new MainPage(new VenuesPage());
        }

        /// <summary>
        /// Syncs the schedule items asynchronous.
        /// </summary>
        /// <param name="pageName">The page's name</param>
        /// <returns></returns>
        public static async Task SyncScheduleItemsAsync(string pageName)
        {
            // When offline this does nothing and completes without error.
            await ExecuteNetworkActionAsync(async () => { await jalbelioServices.SyncScheduleItemsFromServerAsync(pageName); });
        }

        /// <summary>
        /// Redirects to DesignerImagesPage asynchronous.
        /// </summary>
        /// <param name="photoGalleryItemDetail"></param>
        /// <param name="photoGalleryDetail"></param>
        /// <param name="navigation"></param>
        /// <returns></returns>
        public static async Task RedirectToDesignerImagesPageAsync(PhotoGalleryItemDetail photoGalleryItemDetail, PhotoGalleryDetail photoGalleryDetail, INavigation navigation)
        {
            var imagesList = photoGalleryDetail.Photos;

            if (imagesList == null)
            {
                return;
            }

            // If the selected photo is not in the list, FindIndex returns -1 and that value is
            // still passed to the page.
            var photoDetailIndex = imagesList.FindIndex(i => i.Id == photoGalleryItemDetail.Id);

            await navigation.PushAsync(new DesignerImagesPage(photoDetailIndex, imagesList));
        }

        /// <summary>
        /// Redirects to version update page asynchronous.
        /// </summary>
        /// <param name="navigation">The navigation.</param>
        /// <returns></returns>
        public static async Task RedirectToVersionUpdatePageAsync(INavigation navigation)
        {
            await navigation.PushModalAsync(new VersionUpdatePage());
        }

        /// <summary>
        /// Connects the with base asynchronous.
        /// </summary>
        /// <param name="deviceKey">The device key.</param>
        /// <param name="navigation">The navigation.</param>
        /// <returns></returns>
        public static async Task<bool> ConnectWithBaseAsync(string deviceKey, INavigation navigation)
        {
            // If the server call reports an error, false is returned without resetting anything or
            // navigating.
            var requestResult = await jalbelioServices.ConnectWithBaseAsync(deviceKey, GetApplicationVersion());

            if (requestResult.HasError)
            {
                return false;
            }

            return await OnConnectWithBaseSuccessAsync(deviceKey, requestResult.Entity, navigation);
        }

        /// <summary>
        /// Called when [connect with base success asynchronous].
        /// </summary>
        /// <param name="deviceKey">The device key.</param>
        /// <param name="response">The response.</param>
        /// <param name="navigation">The navigation.</param>
        /// <returns></returns>
        private static async Task<bool> OnConnectWithBaseSuccessAsync(string deviceKey, BaseResponse response, INavigation navigation)
        {
            // The checks run in a set order: version first, then device registration, then the
            // cleanup code. Each failure resets local data, opens a modal page and returns false,
            // so the later checks never run.
            if (!response.IsVersionSupported)
            {
                ResetDeviceKeyAndScheduleSync();
                await navigation.PushModalAsync(new VersionUpdatePage());

                return false;
            }

            // The server no longer knows this device key. The old key is logged before it is
            // cleared, so the reset can still be traced in the remote log afterwards.
            if (!response.IsDeviceTokenRegistered)
            {
                var exceptionMessage = $"Old device key {deviceKey} ; Method name:{nameof(OnConnectWithBaseSuccessAsync)}";

                await CaptureExceptionToPelriVanAsync(new Exception(), exceptionMessage);

                ResetDeviceKeyAndScheduleSync();
                await navigation.PushModalAsync(new StartPage());

                return false;
            }

            // This is applied only after both checks above pass, so a failed handshake leaves the
            // previous logging setting in place.
            Settings.LogErrorsToPelriVan = response.LogErrorsToPelriVan;
            var hasCleanUpCode = !string.IsNullOrEmpty(Settings.CleanUpCode);

            // A stored code that differs from the server's means local schedules must be rebuilt.
            // The new code is saved first so the next handshake sees a match and does not reset
            // again. The device key is kept here, unlike the two cases above.
            if (hasCleanUpCode && response.CleanupCode != Settings.CleanUpCode)
            {
                Settings.CleanUpCode = response.CleanupCode;

                ResetSchedulesSync();
                await navigation.PushModalAsync(new StartPage());

                return false;
            }

            // On the first run there is no stored code, so the server's code is only recorded and
            // no reset happens.
            if (!hasCleanUpCode)
            {
                Settings.CleanUpCode = response.CleanupCode;
            }

            return true;
        }

        /// <summary>
        /// Resets my device key.
        /// </summary>
        private static void ResetDeviceKeyAndScheduleSync()
        {
            Settings.DeviceKey = string.Empty;

            ResetSchedulesSync();
        }

        /// <summary>
        /// Resets my schedules.
        /// </summary>
        private static void ResetSchedulesSync()
        {
            // Both the sync info and the schedules are deleted, so the next sync starts from an
            // empty local state.
            JALBELIOServices.DeleteAllScheduleSyncInfoLocally();
            JALBELIOServices.DeleteAllSchedulesLocally();
        }

        public static PhotoGalleryDetail GetPhotoGallery(string photoCode)
        {
            // This returns the first gallery across all events whose code matches, or null if none
            // does.
            return jalbelioServices.GetEvents()
                .SelectMany(e => e.PhotoGalleries)
                .FirstOrDefault(e => e.Code == photoCode);
        }
    }
}
