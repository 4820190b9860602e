using ELBERO.JALBELIO.Services;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseContentPage : ContentPage
    {
        static    MessageServices messageServices;
        public BaseContentPage()
        {
            InitializeComponent();
            // Each new page replaces the shared static instance, and the static subscribe method
            // below uses whichever instance was set last; the replaced one stops listening, so an
            // error pushes one error page.
            messageServices?.UnsubscribeErrorPage();
            messageServices = new MessageServices();
            SubscribeRedirectToErrorPage();
        }
         
        private   static   void   SubscribeRedirectToErrorPage()
        {
            messageServices.SubscribeErrorPage();
        }

        /// <summary>
        /// Lets hosting code run the protected appearing hook by hand.
        /// </summary>
        public void SendAppearing()
        {
            OnAppearing();
        }

        public void SendDisappearing()
        {
            OnDisappearing();
        }
    }
}
