using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 交班支付明细表（t_handover_payments）的数据访问：每个交班按业务类型和支付方式各一行。方法名沿用
/// SettlementStore 的调用；所有方法都在调用者传入的连接上执行，事务由调用者管理。
/// </summary>
internal sealed class PaymentTable
{
    private const string SELECT = "SELECT uid, _id, enable, createdDate, updatedDate, handoverUid, handoverId, bussinessType, startDatetime, "
        + "endDatetime, code, name, count, amount FROM t_handover_payments";

    private static PaymentTable instance;

    private PaymentTable()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PaymentTable GetInstance()
    {
        if (instance == null)
        {
            instance = new PaymentTable();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS t_handover_payments (uid TEXT, _id INTEGER, enable INTEGER DEFAULT 1, createdDate TEXT, "
                + "updatedDate TEXT, handoverUid TEXT, handoverId INTEGER, bussinessType INTEGER, startDatetime TEXT, endDatetime TEXT, code INTEGER, "
                + "name TEXT, count INTEGER DEFAULT 0, amount NUMERIC DEFAULT 0)";
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 交班uid下的支付明细
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HandoverSummary> getPaymentsNotUpload(string handoverUid, SQLiteConnection conn)
    {
        return Query(SELECT + " WHERE handoverUid = @handoverUid ORDER BY rowid", conn, new SQLiteParameter("@handoverUid", handoverUid));
    }

    /// <summary>
    /// 结束时间在条件的起止时间（Header 到 Footer）之间的支付明细
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HandoverSummary> GetTenderPayment(HeaderFooterModel criteria, SQLiteConnection conn)
    {
        return Query(SELECT + " WHERE endDatetime >= @start AND endDatetime <= @end ORDER BY rowid", conn,
            new SQLiteParameter("@start", criteria.GetHeader()), new SQLiteParameter("@end", criteria.GetFooter()));
    }

    /// <summary>
    /// 把还没有交班uid的支付明细归到这个交班
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void setHandoverId(string handoverUid, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "UPDATE t_handover_payments SET handoverUid = @handoverUid WHERE handoverUid IS NULL OR handoverUid = ''";
            cmd.Parameters.Add(new SQLiteParameter("@handoverUid", handoverUid));
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void saveHandoverPayment(HandoverSummary payment, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "INSERT INTO t_handover_payments (uid, _id, enable, createdDate, updatedDate, handoverUid, handoverId, bussinessType, "
                + "startDatetime, endDatetime, code, name, count, amount) VALUES (@uid, @id, @enable, @createdDate, @updatedDate, @handoverUid, "
                + "@handoverId, @bussinessType, @startDatetime, @endDatetime, @code, @name, @count, @amount)";
            cmd.Parameters.Add(new SQLiteParameter("@uid", payment.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@id", payment.Id));
            cmd.Parameters.Add(new SQLiteParameter("@enable", payment.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@createdDate", payment.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updatedDate", payment.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@handoverUid", payment.HandoverUid));
            cmd.Parameters.Add(new SQLiteParameter("@handoverId", payment.HandoverId));
            cmd.Parameters.Add(new SQLiteParameter("@bussinessType", payment.BussinessType));
            cmd.Parameters.Add(new SQLiteParameter("@startDatetime", payment.StartDatetime));
            cmd.Parameters.Add(new SQLiteParameter("@endDatetime", payment.EndDatetime));
            cmd.Parameters.Add(new SQLiteParameter("@code", payment.Code));
            cmd.Parameters.Add(new SQLiteParameter("@name", payment.Name));
            cmd.Parameters.Add(new SQLiteParameter("@count", payment.Count));
            cmd.Parameters.Add(new SQLiteParameter("@amount", payment.Amount));
            cmd.ExecuteNonQuery();
        }
    }

    private List<HandoverSummary> Query(string sql, SQLiteConnection conn, params SQLiteParameter[] parameters)
    {
        List<HandoverSummary> list = new List<HandoverSummary>();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(parameters);
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    long id;
                    long.TryParse(reader["_id"].ToString(), out id);
                    long handoverId;
                    long.TryParse(reader["handoverId"].ToString(), out handoverId);
                    list.Add(new HandoverSummary
                    {
                        Uid = reader["uid"].ToString(),
                        Id = id,
                        Enable = int.Parse(reader["enable"].ToString()),
                        CreatedDate = reader["createdDate"].ToString(),
                        UpdatedDate = reader["updatedDate"].ToString(),
                        HandoverUid = reader["handoverUid"].ToString(),
                        HandoverId = handoverId,
                        BussinessType = int.Parse(reader["bussinessType"].ToString()),
                        StartDatetime = reader["startDatetime"].ToString(),
                        EndDatetime = reader["endDatetime"].ToString(),
                        Code = int.Parse(reader["code"].ToString()),
                        Name = reader["name"].ToString(),
                        Count = int.Parse(reader["count"].ToString()),
                        Amount = decimal.Parse(reader["amount"].ToString())
                    });
                }
            }
        }
        return list;
    }
}
