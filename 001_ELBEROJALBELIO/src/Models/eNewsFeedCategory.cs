/*
 * News feed item kind, where Social is 1 and Artcile is 2.
 */
namespace ELBERO.JALBELIO.Models
{
    public enum eNewsFeedCategory
    {
        NotSet = 0,
        Social = 1,
        Artcile = 2,
    }
}
