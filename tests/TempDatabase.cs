using System;
using System.Data.SQLite;
using System.IO;

/// <summary>
/// A SQLite file for each test: opened before the test, deleted after it.
/// </summary>
public abstract class TempDatabase : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
    protected readonly SQLiteConnection conn;

    protected TempDatabase()
    {
        conn = new SQLiteConnection("Data Source=" + path);
        conn.Open();
    }

    public void Dispose()
    {
        conn.Dispose();
        SQLiteConnection.ClearAllPools();
        File.Delete(path);
    }
}
