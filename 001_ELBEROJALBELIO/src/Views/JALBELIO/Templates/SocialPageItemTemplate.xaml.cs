/*
 * Code-behind for a reusable ContentView whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialPageItemTemplate : ContentView
    {
        public SocialPageItemTemplate()
        {
            // Builds the XAML-defined layout; named child elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
