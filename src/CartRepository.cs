/*
 * Creates, checks, fills, reads and drops a SQLite table through one shared instance whose methods
 * all run on a connection the caller supplies. Each statement is built by resolving int keys
 * through StringTable.edr and appending the fragments in array order. The same ColumnKeys list
 * names both the command parameters and the reader columns. Writes bind twelve CartRecord fields
 * by position, and reads parse the same twelve columns back in that order. The methods that take a
 * list just loop over the single-record ones without a transaction of their own.
 */
using System.Collections.Generic;
using System.Text;

using System.Data.SQLite;
using System.Runtime.CompilerServices;

sealed class CartRepository
{
    /// <summary>
    /// Each array holds lookup keys for BuildSql, so reordering entries reorders the resulting SQL
    /// text.
    /// </summary>
    private static readonly int[] CreateTableSqlParts =
    {
        -923118411, -923118478, -923118581, -923118144, -923118183, -923118250, -923118225,
        -923118300, -923117827, -923117894, -923117965, -923118072, -923117631, -923097010
    };

    private static readonly int[] SelectSqlParts =
    {
        -923090072, -923090164, -923087664, -923087628, -923087720,
        -923075356, -923117666, -923080773, -923117662, -923117754
    };

    private static readonly int[] InsertSqlParts =
    {
        -923119616, -923084915, -923085050, -923085016, -923086606, -923119575, -923119117,
        -923119211, -923119169, -923119295, -923119253, -923119347, -923118889, -923118855,
        -923086836, -923118973, -923084915, -923086418, -923086480, -923086566, -923118936,
        -923118990, -923119084, -923119042, -923118656, -923118614, -923118708, -923118762,
        -923118728, -923086836
    };

    private static readonly int[] ReplaceSqlParts =
    {
        -923118846, -923116352, -923116410, -923116476, -923116534, -923116088, -923116146,
        -923116212, -923116238, -923115792, -923115850, -923115916, -923115974
    };

    /// <summary>
    /// Entry i pairs with the i-th value in AddParameters and with index i in ReadRecord; adding or
    /// moving a column means changing all three at the same position.
    /// </summary>
    private static readonly int[] ColumnKeys =
    {
        -923101048, -923100559, -923100572, -923117719, -923117817, -923117789,
        -923119397, -923119369, -923119379, -923119479, -923119451, -923119550
    };

    private static CartRepository instance;

    private CartRepository()
    {
    }

    /// <summary>
    /// On a static method the lock is taken on the type, so concurrent first calls still create one
    /// instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CartRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new CartRepository();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = BuildSql(CreateTableSqlParts).ToString();
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CartRecord SelectFirst(SQLiteConnection conn)
    {
        CartRecord record = null;
        StringBuilder sb = BuildSql(SelectSqlParts);
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            // Only the first row is read; when the query returns no rows, record stays null and
            // the method returns null.
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                record = ReadRecord(reader);
            }
            reader.Close();
        }
        return record;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TableExists(SQLiteConnection conn)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923119504));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            object count = cmd.ExecuteScalar();
            // ExecuteScalar gives null when there are no rows, which yields false; otherwise the
            // value's text must parse as an int, and only a count above 0 yields true.
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecord(CartRecord record, SQLiteConnection conn)
    {
        StringBuilder sb = BuildSql(InsertSqlParts);
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            // Parameters are bound by name, so the statement text must use the same names that
            // ColumnKeys resolves to.
            AddParameters(cmd, record);
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecords(List<CartRecord> records, SQLiteConnection conn)
    {
        // With no transaction here, if the third of five records throws, the first two stay
        // written unless the caller rolls back, and the exception propagates.
        foreach (CartRecord record in records)
        {
            InsertRecord(record, conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ReplaceRecord(CartRecord record, SQLiteConnection conn)
    {
        StringBuilder sb = BuildSql(ReplaceSqlParts);
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            AddParameters(cmd, record);
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ReplaceRecords(List<CartRecord> records, SQLiteConnection conn)
    {
        // Same behaviour as InsertRecords, one ReplaceRecord per item, with no transaction of its
        // own.
        foreach (CartRecord record in records)
        {
            ReplaceRecord(record, conn);
        }
    }

    /// <summary>
    /// Marks the first record with Enable = -1 and writes it back through the replace statement; it
    /// does nothing when the table is empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ResetFirstRecord(SQLiteConnection conn)
    {
        CartRecord record = SelectFirst(conn);
        if (record != null)
        {
            record.Enable = -1;
            ReplaceRecord(record, conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // A single resolved key forms the whole statement, and no parameters are bound.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923115528));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Returns the builder rather than a string, and callers call ToString; an empty array gives
    /// empty statement text.
    /// </summary>
    private static StringBuilder BuildSql(int[] parts)
    {
        StringBuilder sb = new StringBuilder();
        foreach (int part in parts)
        {
            sb.Append(StringTable.edr(part));
        }
        return sb;
    }

    private static void AddParameters(SQLiteCommand cmd, CartRecord record)
    {
        // The order here must match ColumnKeys, because the loop below pairs them by index.
        object[] values =
        {
            record.Enable, record.CreatedDate, record.UpdatedDate, record.EnablePointReward, record.EnablePointExchange, record.PointRewardType,
            record.AmountExchangePoint, record.PointExchangeType, record.BarcodeProductPoint, record.PointExchangeAmount, record.AmountToExchange, record.ResetPoint
        };
        for (int i = 0; i < ColumnKeys.Length; i++)
        {
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(ColumnKeys[i]), values[i]));
        }
    }

    private static string Column(SQLiteDataReader reader, int index)
    {
        // A null database value turns into an empty string through ToString, which the int and
        // decimal parses in ReadRecord reject with FormatException.
        return reader[StringTable.edr(ColumnKeys[index])].ToString();
    }

    private CartRecord ReadRecord(SQLiteDataReader reader)
    {
        // CreatedDate and UpdatedDate stay as text; the other fields are parsed, so a single
        // non-numeric stored value makes the whole read throw.
        return new CartRecord
        {
            Enable = int.Parse(Column(reader, 0)),
            CreatedDate = Column(reader, 1),
            UpdatedDate = Column(reader, 2),
            EnablePointReward = int.Parse(Column(reader, 3)),
            EnablePointExchange = int.Parse(Column(reader, 4)),
            PointRewardType = int.Parse(Column(reader, 5)),
            AmountExchangePoint = decimal.Parse(Column(reader, 6)),
            PointExchangeType = int.Parse(Column(reader, 7)),
            BarcodeProductPoint = int.Parse(Column(reader, 8)),
            PointExchangeAmount = decimal.Parse(Column(reader, 9)),
            AmountToExchange = decimal.Parse(Column(reader, 10)),
            ResetPoint = int.Parse(Column(reader, 11))
        };
    }
}
