/*
 * Code-behind for a ContentView whose layout comes from its XAML file, compiled at build time.
 */
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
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
			// Loads the XAML-declared layout into this view.
			InitializeComponent();
		}
	}
}
