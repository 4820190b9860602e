/*
 * The social network a post came from, numbered 1 to 3.
 */
namespace ELBERO.JALBELIO.Models
{
    public enum ePostType
    {
        NotSet  = 0,
        Facebook = 1,
        Instagram = 2,
        Twitter = 3
    }
}
