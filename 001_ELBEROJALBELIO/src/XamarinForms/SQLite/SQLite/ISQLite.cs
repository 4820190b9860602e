/*
 * The same connection contract as Interfaces.ISQLite, declared in a separate namespace.
 */
using SQLite;

namespace XamarinForms.SQLite.SQLite
{
	public interface ISQLite
	{
		SQLiteConnection GetConnection();
	}
}
