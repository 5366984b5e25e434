/*
 * Provides one shared instance through a Synchronized GetInstance that creates it on first use,
 * and an Initialize method that accepts an SQLite connection under the same instance lock.
 */
using System.Data.SQLite;
using System.Runtime.CompilerServices;

internal sealed class SqliteSchemaInitializer
{
    private static SqliteSchemaInitializer _instance;

    private SqliteSchemaInitializer()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SqliteSchemaInitializer GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SqliteSchemaInitializer();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Initialize(SQLiteConnection conn)
    {
    }
}
