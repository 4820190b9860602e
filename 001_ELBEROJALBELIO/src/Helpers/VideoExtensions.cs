namespace ELBERO.JALBELIO.Helpers
{
    public static class VideoExtensions
    {
        /// <summary>
        /// A page that plays the video at <paramref name="url"/> in an embedded player filling it.
        /// </summary>
        public static string BuildVideoHTML(this string url)
        {
            return "<html><body style='margin: 0; padding: 0; background-color: black'>" +
                   $"<iframe src='{url}' width='100%' height='100%' frameborder='0' allowfullscreen></iframe>" +
                   "</body></html>";
        }
    }
}
