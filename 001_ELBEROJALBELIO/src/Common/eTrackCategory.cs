namespace ELBERO.JALBELIO.Common
{
	public enum eTrackCategory // Don't remove the ordering as these matches with server data
	{
		/// <summary>
		/// Numbers aren't consecutive; keep each one exactly as it stands.
		/// </summary>
		NotSet = 0,
		ArticlePage = 1,
		DesignerPage = 4,
		EventPage = 5,
		Photo = 16,
		Video = 22,
	}
}
