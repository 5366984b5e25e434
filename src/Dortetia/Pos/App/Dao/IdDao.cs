/*
 * Hands out ID numbers from a SQLite table with one counter row per table name. CreateTable makes
 * that table; GenerateId then reads the row for a name, adds the requested count and writes the
 * new value back, or inserts the first row when none exists. Every public method except the
 * GenerateId overload without n and GetNewGuid is marked Synchronized, so on the shared instance
 * from GetInstance they run one at a time. GetNewGuid stands apart and does not use the database.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using log4net;
using System.Runtime.CompilerServices;

namespace Dortetia.Pos.App.Dao
{
    /// <summary>
    /// Hands out per-table sequence numbers kept in SELTAVEL_TABLE_INFO, one row per table name.
    /// </summary>
    public class IdDao
    {
        /// <summary>
        /// 单例模式
        /// </summary>
        private static IdDao instance = null;

        /// <summary>
        /// 私有化构造器
        /// </summary>
        private IdDao()
        {
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot each create an
        /// instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static IdDao GetInstance()
        {
            if (instance == null)
            {
                instance = new IdDao();
            }
            return instance;
        }

        /// <summary>
        /// GenerateId reads this table, so it has to exist on the connection first. IF NOT EXISTS
        /// lets this run on every start.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void CreateTable(SQLiteConnection conn)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = buildCreateTable().ToString();
                cmd.ExecuteNonQuery();
            }
        }

        private StringBuilder buildCreateTable()
        {
            StringBuilder sb = new StringBuilder("");
            sb.Append("CREATE TABLE IF NOT EXISTS ");
            sb.Append("SELTAVEL_TABLE_INFO(");
            sb.Append("TABLE_NAME TEXT NOT NULL, ");
            sb.Append("ID BIGINT, ");
            // TABLE_NAME is the key, so a second Insert for the same name fails. GenerateId
            // inserts only after finding no row.
            sb.Append("PRIMARY KEY (TABLE_NAME)) ");
            return sb;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public long? SelectIdForUpdate(string tableName, SQLiteConnection conn)
        {
            // Lookups use the lower-cased name; GenerateId lower-cases the name before Insert and
            // Update so stored rows are found again.
            tableName = tableName.ToLower();
            long? id = null;
            StringBuilder sb = new StringBuilder(@" Select ID from SELTAVEL_TABLE_INFO where Table_Name = @tableName ");
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sb.ToString();
                cmd.Parameters.Add(new SQLiteParameter("@tableName", tableName));
                // ExecuteScalar returns null when no row matches, which leaves id null and tells
                // GenerateId to insert.
                var o = cmd.ExecuteScalar();
                if (o != null)
                {
                    id = long.Parse(o.ToString());
                }
            }
            return id;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Insert(string tableName, long id, SQLiteConnection conn)
        {
            // Stores tableName as given. Callers other than GenerateId must lower-case it
            // themselves, or SelectIdForUpdate will not find the row.
            StringBuilder sb = new StringBuilder(@" Insert Into SELTAVEL_TABLE_INFO(Table_Name, ID) values(@tableName, @id)");
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sb.ToString();
                cmd.Parameters.Add(new SQLiteParameter("@tableName", tableName));
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Update(string tableName, long id, SQLiteConnection conn)
        {
            // Changes nothing when no row has this name.
            StringBuilder sb = new StringBuilder(@" Update SELTAVEL_TABLE_INFO set ID = @id where Table_Name = @tableName");
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sb.ToString();
                cmd.Parameters.Add(new SQLiteParameter("@tableName", tableName));
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each method locks on this instance, and GenerateId holds the lock across read and
        /// write, so two threads cannot read the same ID.
        /// </summary>
        public long GenerateId(string tableName, SQLiteConnection conn)
        {
            return GenerateId(tableName, 1, conn);
        }

        /// <summary>
        /// Reserves n consecutive IDs and returns the last one; the caller owns the old stored
        /// value plus 1 through the returned value. Example: stored 10 and n = 5 stores and returns
        /// 15, leaving 11 to 15 to the caller. The nested Synchronized calls re-enter the lock
        /// already held on this thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public long GenerateId(string tableName, int n, SQLiteConnection conn)
        {
            // Trimmed and lower-cased, so " Orders" and "orders" share one counter.
            tableName = tableName.Trim().ToLower();
            long? id = SelectIdForUpdate(tableName, conn);
            if (id != null)
            {
                id = id + n;
                Update(tableName, id.Value, conn);
            }
            else
            {
                // The first block is 1 to n, so n is stored and returned.
                id = n;
                Insert(tableName.Trim(), id.Value, conn);
            }
            return id.Value;
        }

        /// <summary>
        /// Format N gives 32 hex digits with no hyphens.
        /// </summary>
        public String GetNewGuid()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
