/*
 * The load delegate holds the current way of fetching data. The three constructors set it, and
 * RefreshPageContentAsync replays it through InitializeLoadDataAsync. A gallery handed in needs no
 * fetch, a gallery code fetches that gallery, and a photo code fetches the photo first. In that
 * last case, load is swapped for a gallery fetch by the photo's ParentCode, which is then run.
 */
using System;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    /// <summary>
    /// One photo gallery: handed in, loaded by its code, or found from one of its photos.
    /// </summary>
    public class GalleryDetailsPageViewModel : ViewModelBase
    {
        private readonly JALBELIOServices jalbelioServices = new JALBELIOServices();
        private Func<Task> load;

        private PhotoGalleryDetail photoGalleryDetail;
        public PhotoGalleryDetail PhotoGalleryDetail
        {
            get => photoGalleryDetail;
            set => SetProperty(ref photoGalleryDetail, value);
        }

        public GalleryDetailsPageViewModel(PhotoGalleryDetail photoGalleryDetail, INavigation navigation) : base(navigation)
        {
            PhotoGalleryDetail = photoGalleryDetail;
            // A completed task, so refreshing a gallery that was handed in changes nothing.
            load = () => Task.CompletedTask;
        }

        public GalleryDetailsPageViewModel(string code, ePage entityType, INavigation navigation) : base(navigation)
        {
            load = () => GetGalleryAsync(code);
            InitializeLoadDataAsync(load);
        }

        /// <summary>
        /// Loads the photo's gallery, then shows the photo in it; a reload refreshes the gallery only.
        /// </summary>
        public GalleryDetailsPageViewModel(string photoCode, INavigation navigation) : base(navigation)
        {
            load = () => GetPhotoAndGalleryAsync(photoCode);
            InitializeLoadDataAsync(load);
        }

        public override async Task RefreshPageContentAsync()
        {
            await InitializeLoadDataAsync(load);
        }

        private async Task GetGalleryAsync(string galleryCode)
        {
            var rrGallery = await jalbelioServices.GetGalleryByCodeAsync(DeviceKey, galleryCode);
            // PhotoGalleryDetail is assigned only inside the action given to
            // ExecuteRequestResultActions.
            CommonServices.ExecuteRequestResultActions(rrGallery, navigation, () => PhotoGalleryDetail = rrGallery.Entity);
        }

        private async Task GetPhotoAndGalleryAsync(string photoCode)
        {
            var rrPhoto = await jalbelioServices.GetPhotoByCodeAsync(DeviceKey, photoCode);
            await CommonServices.ExecuteRequestResultActionsAsync(rrPhoto, navigation, async () =>
            {
                // Replaced before it is awaited, so a later refresh calls GetGalleryAsync with the
                // parent code and skips the photo lookup and the redirect.
                load = () => GetGalleryAsync(rrPhoto.Entity.ParentCode);
                await load();

                // Still null if the gallery action did not run, in which case the redirect is
                // skipped.
                if (PhotoGalleryDetail != null)
                {
                    await CommonServices.RedirectToDesignerImagesPageAsync(rrPhoto.Entity, PhotoGalleryDetail, navigation);
                }
            });
        }
    }
}
