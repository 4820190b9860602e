/*
 * Holds shared state for page view models: the navigation used to push pages, the device key read
 * from Settings, and bindable footer and connectivity flags. Loading goes through
 * CommonServices.InitializeLoadDataAsync, which receives the view model and the work to run. The
 * constructor starts this at once with LoadServicesAsync. Derived classes pass their own work
 * through the public overload or a refresh.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MvvmHelpers;
using Xamarin.Forms;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Helpers;

namespace ELBERO.JALBELIO.ViewModels
{
    public class ViewModelBase : BaseViewModel
    {
        /// <summary>
        /// Created in the constructor, so it exists before any load call, including those made from
        /// derived constructors.
        /// </summary>
        CommonServices commonServices;

        public bool isSignInPage = false;

        bool isFooterVisible;
        public bool IsFooterVisible
        {
            get => isFooterVisible;
            set => SetProperty(ref isFooterVisible, value);
        }

        Color footerOfflineBackgroundColor;
        public Color FooterOfflineBackgroundColor
        {
            get => footerOfflineBackgroundColor; 
            set => SetProperty(ref footerOfflineBackgroundColor, value); 
        }

        Color footerLabelTextColor;
        public Color FooterLabelTextColor
        {
            get => footerLabelTextColor;
            set => SetProperty(ref footerLabelTextColor, value);
        }

        bool isOfflineFooterVisible;
        public bool IsOfflineFooterVisible
        {
            get => isOfflineFooterVisible;
            set => SetProperty(ref isOfflineFooterVisible, value);
        }

        string offlineFooterText;
        public string OfflineFooterText
        {
            get => offlineFooterText;
            set => SetProperty(ref offlineFooterText, value);
        }

        bool isNotBusyAndConnected;
        public bool IsNotBusyAndConnected
        {
            get => isNotBusyAndConnected;
            set => SetProperty(ref isNotBusyAndConnected, value);
        }

        bool isNotConnected;
        public bool IsNotConnected
        {
            get => isNotConnected;
            set => SetProperty(ref isNotConnected, value);
        }

        bool isConnected;
        public bool IsConnected
        {
            get => isConnected;
            set => SetProperty(ref isConnected, value);
        }

        /// <summary>
        /// Public so that derived view models can push pages and can pass it on to CommonServices.
        /// </summary>
        public INavigation navigation;

        public string DeviceKey => Settings.DeviceKey;

        protected ViewModelBase(INavigation navigation)
        {
            this.navigation = navigation;
            commonServices = new CommonServices();
            // Started without await, so the constructor returns before this load finishes.
            InitializeLoadDataAsync();
        }

        protected async Task InitializeLoadDataAsync()
        {
            await commonServices
                .InitializeLoadDataAsync(this, LoadServicesAsync);
        }

        public async Task InitializeLoadDataAsync(Func<Task> func, string subject = null, Dictionary<string, string> customValues = null)
        {
            await commonServices
                .InitializeLoadDataAsync(this, func, subject, customValues);
        }

        /// <summary>
        /// Completes at once without loading anything, so the load started by the constructor does
        /// no page-specific work.
        /// </summary>
        public async Task LoadServicesAsync() => await Task.FromResult(false);

        public virtual async Task RefreshPageContentAsync() =>
            await InitializeLoadDataAsync();

        /// <summary>
        /// The connectivity check runs only after func has finished. A null noNetworkAction is
        /// skipped.
        /// </summary>
        public virtual async Task RefreshPageContentAsync(Func<Task> func, Action noNetworkAction = null)
        {
            await InitializeLoadDataAsync(func);
            // The check runs after loading, so noNetworkAction runs even when func has already
            // gone through the wrapper while the device was offline.
            if (!NetworkConnectivity.IsConnected())
            {
                noNetworkAction?.Invoke();
            }
        }
    }
}
