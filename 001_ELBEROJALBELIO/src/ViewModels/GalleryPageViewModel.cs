/*
 * Holds one collection of galleries that the page binds to. The constructor and
 * RefreshPageContentAsync both run GetPhotoGalleriesAsync through InitializeLoadDataAsync. That
 * method fetches the list for DeviceKey and puts it into PhotoGallery.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    /// <summary>
    /// The photo galleries; RefreshPageCommand and a reconnect load them again.
    /// </summary>
    public class GalleryPageViewModel : ViewModelBase
    {
        private readonly JALBELIOServices jalbelioServices;

        private Command refreshPageCommand;
        /// <summary>
        /// Created on first read and reused afterwards, so bindings always see the same Command
        /// instance.
        /// </summary>
        public Command RefreshPageCommand => refreshPageCommand ?? (refreshPageCommand = new Command(async () => await RefreshPageContentAsync()));

        public ObservableRangeCollection<PhotoGalleryDetail> PhotoGallery { get; } = new ObservableRangeCollection<PhotoGalleryDetail>();

        public GalleryPageViewModel(INavigation navigation) : base(navigation)
        {
            jalbelioServices = new JALBELIOServices();
            InitializeLoadDataAsync(GetPhotoGalleriesAsync);
        }

        public override async Task RefreshPageContentAsync()
        {
            await InitializeLoadDataAsync(GetPhotoGalleriesAsync);
        }

        private async Task GetPhotoGalleriesAsync()
        {
            var rrGalleries = await jalbelioServices.GetPhotoGalleriesAsync(DeviceKey);
            // ReplaceRange swaps the whole contents rather than appending, so repeated refreshes
            // never duplicate galleries.
            CommonServices.ExecuteRequestResultActions(rrGalleries, navigation, () => PhotoGallery.ReplaceRange(rrGalleries.Entity));
        }
    }
}
