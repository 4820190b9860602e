namespace ELBERO.JALBELIO.ViewModels
{
    /// <summary>
    /// A designer's link with the icon that stands for it.
    /// </summary>
    public class IconUrlViewModel
    {
        /// <summary>
        /// Image file of the icon.
        /// </summary>
        public string Icon { get; set; }

        public string Url { get; set; }

        /// <param name="iconName">facebook, instagram, pinterest, tumbler, twitter, globe or youtube.</param>
        public static IconUrlViewModel Create(string iconName, string url)
        {
            return new IconUrlViewModel { Icon = iconName + ".png", Url = url };
        }
    }
}
