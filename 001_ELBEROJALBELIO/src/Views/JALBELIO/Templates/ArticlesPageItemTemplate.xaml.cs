using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO.Templates
{
	/// <summary>
	/// One article of ArticlesPage: cover, title, description and date.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticlesPageItemTemplate : ContentView
	{
		public ArticlesPageItemTemplate()
		{
			InitializeComponent();
		}
	}
}
