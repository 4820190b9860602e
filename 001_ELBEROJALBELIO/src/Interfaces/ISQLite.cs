/*
 * Supplies a sqlite-net SQLiteConnection to shared code.
 */
using SQLite;

namespace ELBERO.JALBELIO.Interfaces
{
	public interface ISQLite
	{
		SQLiteConnection GetConnection();
	}
}
