/*
 * The constructor attaches one TapGestureRecognizer. On each tap, OnTapped searches the current
 * Text for the first link-like span, turns it into an absolute URI and passes it to
 * Device.OpenUri. Text without a match does nothing.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Helpers
{
    /// <summary>
    /// A label whose text holds a web address or an e-mail address; a tap opens it.
    /// </summary>
    public class HyperLinkLabel : Label
    {
        private static readonly Regex Link = new Regex(@"(https?://|www\.)\S+|[\w.+-]+@[\w-]+(\.[\w-]+)+");

        public HyperLinkLabel()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
        }

        private void OnTapped(object sender, EventArgs e)
        {
            var match = Link.Match(Text ?? string.Empty);

            if (!match.Success)
            {
                return;
            }

            // Trims trailing sentence punctuation picked up by \S+. For example, a match that ends
            // in ")." loses both characters.
            var link = match.Value.TrimEnd('.', ',', ';', ')');
            if (link.Contains("@") && !link.Contains("/"))
            {
                link = "mailto:" + link;
            }
            else if (link.StartsWith("www."))
            {
                link = "http://" + link;
            }

            Device.OpenUri(new Uri(link));
        }
    }
}
