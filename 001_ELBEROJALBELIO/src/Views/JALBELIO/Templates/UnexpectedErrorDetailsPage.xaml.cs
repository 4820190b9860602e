/*
 * A Xamarin.Forms StackLayout whose child views are declared in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnexpectedErrorDetailsPage : StackLayout
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public UnexpectedErrorDetailsPage ()
        {
            // Builds the children declared in the XAML; without this call the layout stays empty.
            InitializeComponent ();
        }
    }
}
