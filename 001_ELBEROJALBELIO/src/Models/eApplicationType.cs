/*
 * Client platform kind, either iOS or Android, with NotSet as zero.
 */
namespace ELBERO.JALBELIO.Models
{
    public enum eApplicationType
    {
        NotSet = 0,
        iOS,
        Android
    }
}
