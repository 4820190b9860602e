/*
 * Grid-based busy overlay. Once the XAML is loaded, its Loader element gets its image source from
 * CommonFunctions.
 */
using ELBERO.JALBELIO.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProgressDialog : Grid
	{
		public ProgressDialog ()
		{
			InitializeComponent ();
            Loader.Source = CommonFunctions.GetLoaderSource();
		}
	}
}
