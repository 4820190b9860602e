/*
 * Code-behind for a compiled XAML page, with no logic of its own.
 */
using System.Linq.Expressions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : ContentPage
    {
        public PrivacyPolicyPage()
        {
            // Builds the controls declared in XAML; named ones stay null until this runs.
            InitializeComponent();
        }
    }
}
