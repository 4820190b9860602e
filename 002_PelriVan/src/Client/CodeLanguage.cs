/*
 * Source languages a request can report; requests default to CSharp.
 */
namespace PelriVan.Client
{
    public enum CodeLanguage
    {
        NotSet,
        CSharp,
        Php,
        JS,
        ActionScript,
        ColdFusion,
        Bash,
        Delphi,
        Java,
        Perl,
        Python,
        Ruby,
        VisualBasic,
        SQL
    }
}
