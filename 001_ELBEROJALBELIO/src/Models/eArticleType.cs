/*
 * Article kinds numbered 1 to 5. CommonFunctions parses one digit into this type for
 * Settings.ArticleType.
 */
namespace ELBERO.JALBELIO.Models
{
	public enum eArticleType
	{
		NotSet = 0,
		Text = 1,
		RichText,
		Media,
		Social,
		Promotion
	}
}
