/*
 * Shows gallery images one at a time in one of two modes. Given a list and a zero-based start
 * index, it keeps a one-based CurrentPosition; the Previous and Next commands step that position
 * and show the image there, with arrows and an "n of m" label. Given a photo code, it loads that
 * single photo through JALBELIOServices and shows it with both arrows hidden and no position
 * label. In both modes every displayed image sets the title, description, info icon, image URL,
 * code and id, and writes a local view log entry.
 */
using System;
using System.Collections.Generic;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class DesignerImagesViewModel : ViewModelBase
    {
        private JALBELIOServices jalbelioServices;

        /// <summary>
        /// Filled only by the list constructor; in photo-code mode it stays empty and the arrows
        /// stay hidden.
        /// </summary>
        public ObservableRangeCollection<PhotoGalleryItemDetail> PhotoGalleryDetails { get; } = new ObservableRangeCollection<PhotoGalleryItemDetail>();

        private Command previousCommand;
        public Command PreviousCommand
        {
            get
            {
                return previousCommand ?? (previousCommand = new Command(OnPreviousClick));
            }
        }

        private Command nextCommand;
        public Command NextCommand
        {
            get
            {
                return nextCommand ?? (nextCommand = new Command(OnNextClick));
            }
        }

        private int totalCount;
        public int TotalCount
        {
            get { return totalCount; }
            set { SetProperty(ref totalCount, value); }
        }

        /// <summary>
        /// One-based, so 1 is the first image; SetImageSource subtracts 1 to index
        /// PhotoGalleryDetails.
        /// </summary>
        private int currentPosition;
        public int CurrentPosition
        {
            get { return currentPosition; }
            set { SetProperty(ref currentPosition, value); }
        }

        private string position;
        public string Position
        {
            get { return position; }
            set { SetProperty(ref position, value); }
        }

        private Guid currentImageId;
        public Guid CurrentImageId
        {
            get { return currentImageId; }
            set { SetProperty(ref currentImageId, value); }
        }

        private string currentImageCode;
        public string CurrentImageCode
        {
            get { return currentImageCode; }
            set { SetProperty(ref currentImageCode, value); }
        }

        private string imageSource;
        public string ImageSource
        {
            get { return imageSource; }
            set { SetProperty(ref imageSource, value); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { SetProperty(ref description, value); }
        }

        private bool isLeftArrowVisible;
        public bool IsLeftArrowVisible
        {
            get { return isLeftArrowVisible; }
            set { SetProperty(ref isLeftArrowVisible, value); }
        }

        private bool isRightArrowVisible;
        public bool IsRightArrowVisible
        {
            get { return isRightArrowVisible; }
            set { SetProperty(ref isRightArrowVisible, value); }
        }

        private bool isInfoIconVisible;
        public bool IsInfoIconVisible
        {
            get { return isInfoIconVisible; }
            set { SetProperty(ref isInfoIconVisible, value); }
        }

        public DesignerImagesViewModel(INavigation navigation, int currenImagePosition, List<PhotoGalleryItemDetail> pgItemDetails) : base(navigation)
        {
            jalbelioServices = new JALBELIOServices();
            // Converts the caller's zero-based index, so 0 becomes 1. The list must contain that
            // index, or SetImageSource throws ArgumentOutOfRangeException; an empty list always
            // throws.
            CurrentPosition = currenImagePosition + 1;
            TotalCount = pgItemDetails.Count;
            PhotoGalleryDetails.ReplaceRange(pgItemDetails);

            SetImageSourceAndArrowIconsVisibility();
        }

        public DesignerImagesViewModel(INavigation navigation, string photoCode) : base(navigation)
        {
            jalbelioServices = new JALBELIOServices();

            // The load runs through the base class's InitializeLoadDataAsync, and the display
            // properties keep their defaults until GetPhotoAsync has applied the result.
            InitializeLoadDataAsync(async () =>
            {
                await GetPhotoAsync(photoCode);
            });
        }

        public async System.Threading.Tasks.Task GetPhotoAsync(string photoCode)
        {
            var rrPhoto = await jalbelioServices.GetPhotoByCodeAsync(DeviceKey, photoCode);
            // The photo is shown only from the action given to ExecuteRequestResultActions
            // together with navigation, and rrPhoto.Entity is read only inside that action.
            CommonServices.ExecuteRequestResultActions(rrPhoto, navigation, () =>
            {
                OnRequestResultSuccess(rrPhoto.Entity);
            });
        }


        private void OnRequestResultSuccess(PhotoGalleryItemDetail photoGalleryItemDetail)
        {
            SetImageSourceAndArrowIconsVisibility(photoGalleryItemDetail);
        }

        private void SetImageSourceAndArrowIconsVisibility(PhotoGalleryItemDetail currentImage)
        {
            // A single photo has no neighbours, so both arrows are hidden and Position is emptied
            // further down.
            IsLeftArrowVisible = false;
            IsRightArrowVisible = false;
            Title = currentImage.Name;
            Description = currentImage.Description;
            // A null description hides the info icon, while an empty string still shows it.
            IsInfoIconVisible = currentImage.Description != null;
            ImageSource = currentImage.CoverImageUrl;
            Position = string.Empty;
            ImageSource = currentImage.CoverImageUrl;
            // As for every gallery image: the code (which sharing links to) and id, then the view log.
            CurrentImageCode = currentImage.Code;
            CurrentImageId = currentImage.Id;
            JALBELIOServices.InsertViewLogExLocally(ePage.Photo, CurrentImageCode, null);
        }

        private void OnPreviousClick()
        {
            // There is no bounds check here; hiding the left arrow at position 1 is what keeps
            // CurrentPosition at 1 or above.
            CurrentPosition--;
            SetImageSourceAndArrowIconsVisibility();
        }

        private void OnNextClick()
        {
            // Likewise, hiding the right arrow at TotalCount is what keeps the position inside the
            // list.
            CurrentPosition++;
            SetImageSourceAndArrowIconsVisibility();
        }

        private void SetImageSourceAndArrowIconsVisibility()
        {
            // Both steps read CurrentPosition, so callers must update it before calling this
            // method.
            SetArrowIconsVisibility();
            SetImageSource(CurrentPosition);
        }

        private void SetArrowIconsVisibility()
        {
            // With 5 images, position 1 hides only the left arrow, 3 shows both and 5 hides only
            // the right; with one image both are hidden.
            IsLeftArrowVisible = CurrentPosition == 1 ? false : true;
            IsRightArrowVisible = CurrentPosition == TotalCount ? false : true;
        }

        private void SetImageSource(int currentPosition)
        {
            // For example, position 3 reads PhotoGalleryDetails[2].
            var currentImage = PhotoGalleryDetails[currentPosition - 1];
            Title = currentImage.Name;
            Description = currentImage.Description;
            IsInfoIconVisible = Description != null;
            ImageSource = currentImage.CoverImageUrl;
            // For example, position 2 in a list of 5 gives "2 of 5".
            Position = $"{CurrentPosition} of {TotalCount}";
            CurrentImageCode = currentImage.Code;
            CurrentImageId = currentImage.Id;

            //Log in to log database
            JALBELIOServices.InsertViewLogExLocally(ePage.Photo, CurrentImageCode, null);
        }
    }
}
