/*
 * Holds a gallery view model that fills PhotoGalleryDetails once, in the constructor, by replacing
 * its contents with the items of the collection passed in. After construction, nothing here
 * reloads or changes that list.
 */
using ELBERO.JALBELIO.Models;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels{
    public class PastCollectionsPageViewModel:ViewModelBase{
        public PhotoGalleryItemDetail photoGallery;
        public PhotoGalleryItemDetail PhotoGallery{
            get{ return photoGallery; }
            set{ SetProperty(ref photoGallery, value); }
        }
        public ObservableRangeCollection<PhotoGalleryDetail> PhotoGalleryDetails { get; } = new ObservableRangeCollection<PhotoGalleryDetail>();


        public PastCollectionsPageViewModel(INavigation navigation, ObservableRangeCollection<PhotoGalleryDetail> pastCollection) : base(navigation)
        {
            PhotoGalleryDetails.ReplaceRange(pastCollection);
        }
    }
}
