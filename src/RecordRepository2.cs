/*
 * Wraps the DbTableScore SQLite table behind one shared instance, covering create, read by Id or
 * by Enable flag, count, insert, update, flag change and delete. Each public method takes an open
 * connection from the caller, builds its SQL in a StringBuilder helper and binds values as named
 * parameters. Reads go through GetSelectSql and ReadRecord, whose column names must agree, and
 * insert and update parameters must match the names in GetInsertSql and GetUpdateSql. Public
 * members are marked Synchronized, so calls on the instance run one at a time. The batch methods
 * call the single-row ones and open no transaction of their own.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Data.SQLite;

/// <summary>
/// 准备sqlite数据表的基本操作(insert, update, delete, list, query)
/// </summary>
internal sealed
class RecordRepository2
{
  private static RecordRepository2 _instance;
  private RecordRepository2(){}

  /// <summary>
  /// Synchronized on a static method locks on the type, so two threads cannot both see a null field
  /// and create two instances.
  /// </summary>
  [MethodImpl(MethodImplOptions.Synchronized)]
  public static
  RecordRepository2 GetInstance()
  {
    if(_instance == null)
    {
      _instance = new RecordRepository2();
    }
    return _instance;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void CreateTables(SQLiteConnection conn)
  {
    // The statement has no IF NOT EXISTS, so SQLite raises an error if DbTableScore already
    // exists; call this once per new database.
    using(var createTableCmd = conn.CreateCommand())
    {
      createTableCmd.CommandText = GetCreateTableSql().ToString();
      createTableCmd.ExecuteNonQuery();
    }

  }

  private
  StringBuilder GetCreateTableSql()

  {
    StringBuilder sb = new StringBuilder("CREATE TABLE ");
    sb.Append("DbTableScore");
    sb.Append(" (");
    sb.Append("Uid VARCHAR(50)");
    sb.Append(",");

    // An INTEGER PRIMARY KEY column is SQLite's rowid; inserts always pass Id explicitly, so a
    // duplicate Id makes the insert fail on the key constraint.
    sb.Append("Id INTEGER ");
    sb.Append(" PRIMARY KEY");
    sb.Append(" NOT NULL");
    sb.Append(" UNIQUE");
    sb.Append(",");

    sb.Append("Enable INTEGER");
    sb.Append(",");
    sb.Append("CreatedDate VARCHAR(50)");
    sb.Append(",");
    sb.Append("UpdatedDate VARCHAR(50)");
    sb.Append(",");
    sb.Append("Content TEXT");
    sb.Append(");");
    return sb;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  ContentEntity GetRecordById(long id, SQLiteConnection conn)
  {
    // Only the first matching row is read, and null comes back when no row has this Id.
    ContentEntity record = null;
    StringBuilder sql = GetSelectSql();
    sql.Append(" WHERE Id = @id");
    
    using(SQLiteCommand comm = conn.CreateCommand())
    {
      comm.CommandText = sql.ToString();
      comm.Parameters.Add(new SQLiteParameter("@id", id));

      SQLiteDataReader reader = comm.ExecuteReader();
      if (reader.Read())
      {
        record = ReadRecord(reader);
      }

      reader.Close();
    }
    
    return record;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  List<ContentEntity> GetRecordsByEnable(int enable, SQLiteConnection conn)
  {
    // Returns an empty list, never null, when no row has the given Enable value.
    List<ContentEntity> recordList = new List<ContentEntity>();
    
    StringBuilder sql = GetSelectSql();
    sql.Append(" WHERE Enable = @enable");

    using(SQLiteCommand comm = conn.CreateCommand())
    {
      comm.CommandText = sql.ToString();
      comm.Parameters.Add(new SQLiteParameter("@enable", enable));

      SQLiteDataReader r = comm.ExecuteReader();
      while (r.Read())
      {
        recordList.Add(ReadRecord(r));
      }

      r.Close();
    }  
    return recordList;
  }

  
  private
  StringBuilder GetSelectSql()

  {
    // ReadRecord looks columns up by name, so the names listed here matter and their order does
    // not.
    StringBuilder sb = new StringBuilder("SELECT");
    sb.Append(" Uid");
    sb.Append(",");
    sb.Append(" Id");
    sb.Append(",");
    sb.Append(" Enable");
    sb.Append(",");
    sb.Append(" CreatedDate");
    sb.Append(",");
    sb.Append(" UpdatedDate");
    sb.Append(",");
    sb.Append(" Content");
    sb.Append(" FROM DbTableScore");
    return sb;
  }


  private
  ContentEntity ReadRecord(SQLiteDataReader r)
  {
    // Each column is read back through ToString; Id and Enable are then parsed, so stored rows
    // need numeric values in both, and NULL text columns come back as empty strings.
    return new ContentEntity
      { Uid                      = r["Uid"].ToString()
      , Id                       = long.Parse(r["Id"].ToString())
      , Enable                   = int.Parse(r["Enable"].ToString())
      , CreatedDate              = r["CreatedDate"].ToString()
      , UpdatedDate              = r["UpdatedDate"].ToString()
      , Content                  = r["Content"].ToString()
      };
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  bool RecordExists(long id, SQLiteConnection conn)
  {
    StringBuilder sql = new StringBuilder("SELECT COUNT(*) FROM DbTableScore");
    sql.Append(" WHERE Id = @id");

    using(SQLiteCommand comm = conn.CreateCommand())
    {
      comm.CommandText = sql.ToString();
      comm.Parameters.Add(new SQLiteParameter("@id", id));
      var r = comm.ExecuteScalar();
      
      // COUNT(*) arrives boxed as an object and is turned to text and parsed; any count above zero
      // means the row exists.
      return r != null && int.Parse(r.ToString()) > 0;    
    }
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void InsertRecord(ContentEntity record, SQLiteConnection conn)
  {
    StringBuilder sql = GetInsertSql();

    using(SQLiteCommand comm = conn.CreateCommand()) 
    {
      comm.CommandText = sql.ToString();

      comm.Parameters.Add(new SQLiteParameter("@Uid"         , record.Uid));
      comm.Parameters.Add(new SQLiteParameter("@Id"          , record.Id));
      comm.Parameters.Add(new SQLiteParameter("@Enable"      , record.Enable));
      comm.Parameters.Add(new SQLiteParameter("@CreatedDate" , record.CreatedDate));
      comm.Parameters.Add(new SQLiteParameter("@UpdatedDate" , record.UpdatedDate));
      comm.Parameters.Add(new SQLiteParameter("@Content"     , record.Content));
      
      comm.ExecuteNonQuery();
    }
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void InsertRecords(List<ContentEntity> recordList, SQLiteConnection conn)
  {
    // Each record is inserted by its own statement in list order; if one fails, the records before
    // it stay inserted unless the caller has opened a transaction.
    foreach (ContentEntity record in recordList)
    {
      InsertRecord(record, conn);
    }
  }

  private
  StringBuilder GetInsertSql()
  {
    var sql =
      new StringBuilder("INSERT INTO DbTableScore(");
    sql.Append(" Uid");
    sql.Append(",");
    sql.Append(" Id");
    sql.Append(",");
    sql.Append(" Enable");
    sql.Append(",");
    sql.Append(" CreatedDate");
    sql.Append(",");
    sql.Append(" UpdatedDate");
    sql.Append(",");
    sql.Append(" Content");
    sql.Append(")");
    sql.Append(" VALUES (");
    sql.Append(" @Uid");
    sql.Append(",");
    sql.Append(" @Id");
    sql.Append(",");
    sql.Append(" @Enable");
    sql.Append(",");
    sql.Append(" @CreatedDate");
    sql.Append(",");
    sql.Append(" @UpdatedDate");
    sql.Append(",");
    sql.Append(" @Content");
    sql.Append(");");
    return sql;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void UpdateRecord(ContentEntity record, SQLiteConnection conn)
  {
    // Uid is not part of the update, so it keeps its stored value; an Id that matches no row
    // changes nothing and raises no error.
    StringBuilder sql = GetUpdateSql();

    using(SQLiteCommand comm = conn.CreateCommand())
    {
      comm.CommandText = sql.ToString();

      comm.Parameters.Add(new SQLiteParameter("@Enable",      record.Enable));
      comm.Parameters.Add(new SQLiteParameter("@CreatedDate", record.CreatedDate));
      comm.Parameters.Add(new SQLiteParameter("@UpdatedDate", record.UpdatedDate));
      comm.Parameters.Add(new SQLiteParameter("@Content",     record.Content));
      comm.Parameters.Add(new SQLiteParameter("@Id",          record.Id));
     
      comm.ExecuteNonQuery();
    }
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void UpdateRecords(List<ContentEntity> recordList, SQLiteConnection conn)
  {
    foreach (ContentEntity record in recordList)
    {
      UpdateRecord(record, conn);
    }
  }

  private
  StringBuilder GetUpdateSql()

  {
    StringBuilder sb = new StringBuilder("UPDATE DbTableScore SET");
    sb.Append(" Enable = @Enable");
    sb.Append(",");
    sb.Append(" CreatedDate = @CreatedDate");
    sb.Append(",");
    sb.Append(" UpdatedDate = @UpdatedDate");
    sb.Append(",");
    sb.Append(" Content = @Content");
    sb.Append(" WHERE");
    sb.Append(" Id = @Id");
    return sb;
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void SetRecordEnable(long id, int enable, SQLiteConnection conn)
  {
    // Changes only the Enable column of the row with this Id and leaves the dates and content as
    // they are.
    StringBuilder sql = new StringBuilder("UPDATE DbTableScore SET Enable = @Enable WHERE Id = @Id");
    
    using(SQLiteCommand comm = conn.CreateCommand()) 
    {
      comm.CommandText = sql.ToString();
      comm.Parameters.Add(new SQLiteParameter("@Enable", enable));
      comm.Parameters.Add(new SQLiteParameter("@Id", id));
      comm.ExecuteNonQuery();
    }
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void DeleteRecordById(long id, SQLiteConnection conn)
  {
    StringBuilder sql = new StringBuilder("DELETE FROM DbTableScore WHERE Id = @Id");

    using(SQLiteCommand comm = conn.CreateCommand())
    {
      comm.CommandText = sql.ToString();
      comm.Parameters.Add(new SQLiteParameter("@Id", id));
      comm.ExecuteNonQuery();
    }
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void DeleteRecordsByIds(List<long> ids, SQLiteConnection conn)
  {
    foreach (long id in ids)
    {
      DeleteRecordById(id, conn);  
    }
  }

  [MethodImpl(MethodImplOptions.Synchronized)]
  public
  void DropTables(SQLiteConnection conn)
  {
    // Removes every row but keeps the table and its schema, so CreateTables is not needed again
    // afterwards.
    StringBuilder sql = new StringBuilder("DELETE FROM DbTableScore");

    using(SQLiteCommand comm = conn.CreateCommand()) 
    {
      comm.CommandText = sql.ToString();
      comm.ExecuteNonQuery();
    }
  }
}
