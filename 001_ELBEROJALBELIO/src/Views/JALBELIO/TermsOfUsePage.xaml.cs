/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TermsOfUsePage : ContentPage
	{
		public TermsOfUsePage()
		{
            // Builds the controls declared in the XAML.
            InitializeComponent();
		}
	}
}
