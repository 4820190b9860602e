using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.ViewModels.JALBELIO;
using ELBERO.JALBELIO.Managers;
using Xamarin.Forms;
using ELBERO.JALBELIO.Views.JALBELIO.UserControls;
using PelriVan;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Controls;

namespace ELBERO.JALBELIO.Views.JALBELIO.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SchedulePageItemTemplate : ContentView
	{
		public SchedulePageItemTemplate()
		{
			// Builds the row from the compiled XAML; its bindings read the row's BindingContext.
			InitializeComponent();
		}
	}
}
