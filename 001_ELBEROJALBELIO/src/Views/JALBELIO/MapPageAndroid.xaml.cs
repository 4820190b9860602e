/*
 * Shows one venue on a map inside a web view by building a complete HTML page as a string and
 * giving it to MapsWebView. The constructor assigns the view model, renders the venue, then
 * subscribes to connectivity changes. The subscription reads BindingContext, so it has to come
 * after the view model is set. The page is built in three pieces: the head and the opening of
 * initMap, the marker script placed inside initMap, and the close of initMap with helper functions
 * and the body.
 */
using System;
using System.Globalization;
using ELBERO.JALBELIO.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Services;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPageAndroid
    {
        /// <summary>
        /// Set in the constructor and used only to register the connectivity callback.
        /// </summary>
        MessageServices messageServices;

        public MapPageAndroid(Models.VenueDetail venueDetail)
        {
            InitializeComponent();
            messageServices = new MessageServices();
            // Must be assigned before SubscribeNetworkConnectivityChanges runs, because that
            // method casts BindingContext back to MapPageViewModel; otherwise the callback would
            // capture null.
            BindingContext = new MapPageViewModel(Navigation);

            ShowVenue(venueDetail);
            SubscribeNetworkConnectivityChanges();
        }

        void SubscribeNetworkConnectivityChanges()
        {
            // The view model is captured once here, so the callback keeps refreshing this instance
            // even if BindingContext is later replaced.
            var viewModel = this.BindingContext as MapPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<MapPageViewModel>(async () =>
              {
                  await viewModel.RefreshPageContentAsync();
              });
        }

        void ShowVenue(Models.VenueDetail venueDetail)
        {
            // Parsing and printing with the invariant culture keeps a dot as the decimal separator
            // in the script, whatever the device culture is. For example, "51.5074" stays
            // "51.5074" instead of becoming "51,5074", which would split the LatLng arguments. "R"
            // round-trips the double, so no digits are lost. A null or non-numeric string throws
            // here, before any HTML is built.
            var latitude = double.Parse(venueDetail.Latitude, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            var longitude = double.Parse(venueDetail.Longitude, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
            // The head loads the map scripts and gives the canvas a fixed height of 600px. initMap
            // centres the map on the venue at zoom 18 and is left unclosed so the marker code can
            // be added before its closing brace.
            var html = @"<!DOCTYPE html>" +
    "<html>" +
    "<head>" +
    "  <meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\">" +
    "  <meta name=\"robots\" content=\"noindex, nofollow\">" +
    "  <meta name=\"googlebot\" content=\"noindex, nofollow\">" +
    "  <script type=\"text/javascript\" src=\"//ajax.googleapis.com/ajax/libs/jquery/1.7.2/jquery.min.js\"></script>" +
    "  <script type=\"text/javascript\" src=\"https://maps.googleapis.com/maps/api/js?key=YOUR_GOOGLE_MAPS_API_KEY&sensor=false&libraries=geometry,places&ext=.js\"></script>" +
    "  <script type=\"text/javascript\" src=\"https://cdn.rawgit.com/googlemaps/v3-utility-library/master/markerwithlabel/src/markerwithlabel.js\"></script>" +
    "  <style type=\"text/css\">" +
    "    html, body, #map_canvas {" +
    "    height: 600px;" +
    "    width: 100%;" +
    "    margin: 0px;" +
    "    padding: 0px" +
    "}" +
    ".labels {" +
    "    color: white;" +
    "    background-color: red;" +
    "    font-family:\"Lucida Grande\", \"Arial\", sans-serif;" +
    "    font-size: 10px;" +
    "    text-align: center;" +
    "    width: 30px;" +
    "    white-space: nowrap;" +
    "}" +
    "  </style>" +
    "  <title></title>" +
    "  " +
    "  " +
    "  <script type='text/javascript'>" +
    "function initMap() {" +
    "    var latLng = new google.maps.LatLng(" + latitude + ", " + longitude + ");" +
    "    var map = new google.maps.Map(document.getElementById('map_canvas'), {" +
    "        zoom: 18," +
    "        center: latLng," +
    "    });";

            // Appended inside initMap so it can use the local map variable. The info window shows
            // its content as HTML, so the venue name is HTML-encoded (no markup, and no "</script>"
            // that could end the block); JsonConvert.ToString then emits it as a quoted, escaped
            // string, so quotes in it cannot end the script literal.
            var markers = "    var venuelatLng = new google.maps.LatLng(" + latitude + ", " + longitude + ");" +
                "    var marker = new MarkerWithLabel({" +
                "        position: venuelatLng," +
                "        map: map," +
                "        raiseOnDrag: true," +
                "        labelAnchor: new google.maps.Point(15, 65)," +
                "        labelClass: \"labels\", " +
                "        labelInBackground: false," +
                "        icon: pinSymbol('red')" +
                "    });" +
                "    var iw = new google.maps.InfoWindow({" +
                "        content: " + JsonConvert.ToString(System.Net.WebUtility.HtmlEncode(venueDetail.Name)) +
                "    });" +
                "    google.maps.event.addListener(marker, \"click\", function (e) {" +
                "        iw.open(map, this);" +
                "    });";
            html += markers;
            // Closes initMap, defines pinSymbol (which the marker options call by name), and
            // registers initMap to run on the window load event. pinSymbol is declared after
            // initMap but is still available, because function declarations are hoisted and
            // initMap runs only once the page has loaded.
            html += "}" +
                "function log(h) {" +
                "    document.getElementById(\"log\").innerHTML += h + \"<br />\";" +
                "}" +

                "function pinSymbol(color) {" +
                "    return {" +
                "        path: 'M 0,0 C -2,-20 -10,-22 -10,-30 A 10,10 0 1,1 10,-30 C 10,-22 2,-20 0,0 z'," +
                "        fillColor: color," +
                "        fillOpacity: 1," +
                "        strokeColor: '#000'," +
                "        strokeWeight: 2," +
                "        scale: 1" +
                "    };" +
                "}" +
                "google.maps.event.addDomListener(window, 'load', initMap);" +
                "</script>" +
                "  </head>" +
                "<body>" +
                "<div id=\"map_canvas\" style=\"height: 600px; width: 100%;\"></div>" +
                "<div id=\"log\"></div>" +
                "    <script>" +
                "  if (window.parent && window.parent.parent){" +
                "    window.parent.parent.postMessage([\"resultsFrame\", {" +
                "      height: document.body.getBoundingClientRect().height," +
                "      slug: \"LLd4drvx\"" +
                "    }], \"*\")" +
                "  }" +
                "</script>" +
                "</body>" +
                "</html>";

            // Setting Source hands the whole page to the web view; the map is drawn only after the
            // page's load event fires inside it.
            MapsWebView.Source = new HtmlWebViewSource { Html = html };
        }
    }
}
