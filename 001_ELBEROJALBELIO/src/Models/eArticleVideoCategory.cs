/*
 * Separates articles (1) from videos (2), with NotSet as zero.
 */
namespace ELBERO.JALBELIO.Models
{
    public enum eArticleVideoCategory
    {
        NotSet = 0,
        Article = 1,
        Video = 2
    }
}
