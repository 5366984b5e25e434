using System;
using System.Data.SQLite;
using System.IO;
using App.Customers;
using Xunit;

/// <summary>
/// The hot key settings are stored by KeyValueDao in its own table, on a SQLite file that each
/// test creates; RecordService saves a key as KeyValueDao's upsert (Exists, then UpdateItem or
/// SaveItem).
/// </summary>
public sealed class HotKeyStorageTests : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
    private readonly SQLiteConnection conn;
    private readonly KeyValueDao dao = KeyValueDao.GetInstance();

    public HotKeyStorageTests()
    {
        conn = new SQLiteConnection("Data Source=" + path);
        conn.Open();
        dao.CreateSchema(conn);
    }

    public void Dispose()
    {
        conn.Dispose();
        SQLiteConnection.ClearAllPools();
        File.Delete(path);
    }

    [Fact]
    public void ASavedHotKeyReadsBackAndAnUpdateReplacesIt()
    {
        dao.SaveItem(new OptionItem { Name = "结账", Value = "F5" }, conn);
        dao.UpdateItem(new OptionItem { Name = "结账", Value = "Ctrl+Enter" }, conn);

        Assert.True(dao.Exists("结账", conn));
        Assert.Equal("Ctrl+Enter", dao.FindByName("结账", conn).Value);
    }

    [Fact]
    public void AnUnknownHotKeyIsAbsentAndItsUpdateChangesNothing()
    {
        dao.UpdateItem(new OptionItem { Name = "挂单", Value = "F6" }, conn);

        Assert.False(dao.Exists("挂单", conn));
        Assert.Null(dao.FindByName("挂单", conn));
    }

    [Fact]
    public void ASecondInsertOfOneNameIsRefusedSoTheSaveMustUpdate()
    {
        dao.SaveItem(new OptionItem { Name = "结账", Value = "F5" }, conn);

        Assert.ThrowsAny<SQLiteException>(() => dao.SaveItem(new OptionItem { Name = "结账", Value = "F6" }, conn));
        Assert.Equal("F5", dao.FindByName("结账", conn).Value);
    }

    [Fact]
    public void AClearedHotKeyReadsBackEmpty()
    {
        dao.SaveItem(new OptionItem { Name = "结账", Value = null }, conn);

        Assert.Equal(string.Empty, dao.FindByName("结账", conn).Value);
    }
}
