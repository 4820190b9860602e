/*
 * Holds a list of error messages for an error page. Create builds one with both its navigation and
 * its messages set.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
	public class ErrorPageViewModel : ViewModelBase
	{
		public INavigation Navigation;

		private List<string> errorMessages;

		public ErrorPageViewModel(INavigation navigation) : base(navigation)
		{
			// This copies the base class's navigation field; Create then assigns the argument to
			// it again.
			Navigation = this.navigation;
		}

		public List<string> ErrorMessages
		{
			get { return errorMessages; }
			set { SetProperty(ref errorMessages, value); }
		}

		public static ErrorPageViewModel Create(INavigation navigation, List<string> errorMessages)
		{
			return new ErrorPageViewModel(navigation)
			{
				Navigation = navigation,
				ErrorMessages = errorMessages
			};
		}
	}
}
