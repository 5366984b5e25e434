using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

/// <summary>
/// 小票库指向对象
/// </summary>
internal sealed class SqliteTicketRepository : DataAccessBase
{
  public SqliteTicketRepository()
  {
  }

  /// <summary>
  /// 执行查询
  /// </summary>
  /// <param name="date">查询日期</param>
  /// <param name="customerId">会员编号</param>
  /// <param name="couponIds">优惠券编号列表</param>
  public List<LazyItemCatalog> QueryTickets(DateTime date, Int64? customerId, List<Int64> couponIds)
  {
    // Only the date part is used, formatted as yyyyMMdd, e.g. 20240305; the same value fills both
    // range parameters, so one day is queried.
    String beginTime = date.ToString("yyyyMMdd");

    List<LazyItemCatalog> lists = new List<LazyItemCatalog>();

    StringBuilder couponIdWhere = new StringBuilder();

    //如果指定优惠券，则进行优惠券过滤
    if (couponIds.Count() > 0)
    {
      couponIdWhere.Append(" AND ll1I1l1Il1l1I in (");

      for (Int32 i = 0; i < couponIds.Count(); i++)
      {
        couponIdWhere.Append(couponIds[i]);
        couponIdWhere.Append(',');
      }

      // Drops the trailing comma left by the loop, e.g. "1,2," becomes "1,2".
      couponIdWhere.Remove(couponIdWhere.Length - 1, 1);

      couponIdWhere.Append(')');
    }

    StringBuilder sb = new StringBuilder(@"SELECT
   ll1Il11I1111 AS l1l111lI1l1I,
    ll1ll1II1Ill ,
    IFNULL(IFNULL(IFNULL(iz1I1l1lzIl.l11IlII1l1,l11111l11III.l11IlII1l1),l1l11l1IlI1.l11IlII1l1),'其它设备') l11IlII1l1  ,ll1I1l1Il1l1I
    FROM
    (SELECT *
    FROM lll1lllIIlll
    WHERE
      l1111l11I1l1 = @l1111l11I1l BETWEEN @l1l1lI111lI1 AND @l1l1lI111lI");
    sb.Append(@" )
    creceipt
    INNER JOIN
        (SELECT
          l1Il11I1111I AS l1l111lI1l1I1,
          SUM(Ill11l1) AS l1l111l111ll,
          SUM(IIllllIlI1I) AS _l1l111111IlI,
          SUM(l1ll1l11l1) AS l1l111lIIIII,
          SUM(l1Il1I1II1Il) AS l1l111l1IlI1,
          SUM(ll1l1IIIlIl1) AS l1Illll1Il11,
          SUM(lll1I11l1111.Il1l111IlI1.IIllllIlI1I)    AS l1Illll1Il1l,
          SUM(lll1I11l1111.l1ll1l11l1.IIllllIlI1I)  AS l1Illll1Il1I,
          SUM(lll1I11l1111.l1l1lllII1l.IIllllIlI1I) AS l1Illll1Il1l1,
          SUM(lll1I11l1111.ll111Il1lI.IIllllIlI1I)   AS l1Illll1Il1I1,
          SUM(il111l1.Ill11l1) AS l1Illll1Il1ll,
          SUM(IIl1I1I1.Illl1Il1) AS l1Illll1Il1Il,
          SUM(ll1.Ill11l1) AS l1Illll1Il1II,
          MAX(lIII1ll11ll.l1IIIl1Il)    AS l1Illll1Il1Il1,
          MAX(l11ll1l1I1II.l1IIIl1Il)   AS l1Illll1Il1Il2,
          MAX(ll1I11lll1II.l1IIIl1Il)   AS l1Illll1Il1Il3,
          MAX(ll11I11l1Il1.l1IIIl1Il)   AS l1Illll1Il1Il4,
          MAX(lll1I11l1111.l1ll1l11l11) AS l1Illll1Il1Il5
        FROM lll1I11l1111
        WHERE lll1I11l1111.l11111IIlIl = @l11111IIlIl
        GROUP BY lll1I11l1111.l1Il11I1111I)    AS l1111II11lII
        ON _l1111II11lI1.l1111IIllI1l = lll1I11l1111.l1Il11I1111I
      LEFT JOIN lIll1l1111I1 AS l111llI1lIlI
        ON l111llI1lIlI.l1Ill1111l1I = l111llI1lIlI.l11l11llII1l");

    sb.Append(@" LEFT JOIN l1Il11l111l1      AS iz1I1l1lzIl
        ON iz1I1l1lzIl.l1Ill1111l1I = l1lIIllI11II.l11IlII1l1");

    sb.Append(@" LEFT JOIN l1l1lI1lIIIl      AS l111Il111111
        ON l111Il111111.l11IlII1l11 = l1lIIllI1ll1.l11IlII1l1");

    sb.Append(@" LEFT JOIN l1lIl1l1ll1l     AS llI11Il1111I
        ON creceipt.l11llII1111I = llI11Il1111I.l1Ill1111l1I
      INNER JOIN l1lIl1l1ll1I1  AS _l1llI1lII111
        ON _l1llI1lII111.l1l1I1IIl111 = creceipt.l1Il1l1ll1Il
      INNER JOIN l1l1lI1ll1Il AS l111Il1I1l1l
        ON l111Il1I1l1l.l111lI11lIl1 = creceipt.Ill1I11I1111
      INNER JOIN l1Il111l11l1 AS l111llI11II1
        ON l111llI11II1.lI1l1IlI1Il = creceipt.ll1ll1II1Ill
    WHERE 1 = 1
    AND ((_l1llI1lII111.l1l1I1IIl111 IS NULL OR _l1llI1lII111.l1l1I1IIl111 = 0)
    ");

    //如果指定优惠券，则进行优惠券过滤
    sb.Append(couponIdWhere.ToString());

    sb.Append(@") GROUP BY creceipt.ll1Il11I1111I;");

    using (var connection = OpenConnection())
    {
      try
      {
        connection.Open();

        using (var command = connection.CreateCommand())
        {
          command.CommandText = sb.ToString();

          command.Parameters.Add(new SQLiteParameter(":l1l111l11lII", beginTime));
          command.Parameters.Add(new SQLiteParameter(":l1l111l11lI1", beginTime));
          // A missing customer is passed as 0.
          command.Parameters.Add(new SQLiteParameter(":l1l11l1III1I", customerId.HasValue ? customerId.Value : 0));

          var reader = command.ExecuteReader();

          while (reader.Read())
          {
            // 过滤不是该用户的小票
            String schedule = reader["l1Il1lI1ll11"].ToString();
            String excludedDates = reader["l11111lIl1ll"].ToString();
            // Rows are filtered again in code after the query, using the query date and two
            // columns from each row.
            if (CronMatcher.IsAllowed(date, schedule, excludedDates))
            {
              Int64 id = Int64.Parse(reader["l1l11ll1lII"].ToString());
              String firstSourceKey = reader["lll11I1lIIlI"].ToString();
              String secondSourceKey = reader["ll111Il11Ill"].ToString();
              // A null or DBNull flag counts as not set; only the value 1 sets IsActive.
              Nullable<Int32> activeFlag = reader["ll11Il1IIIl1"] != null && reader["ll11Il1IIIl1"] != DBNull.Value ?
                Int32.Parse(reader["ll11Il1IIIl1"].ToString()) : (Int32?)null;
              // A missing parent id becomes 0 in ParentId.
              Nullable<Int64> parentId = reader["l11lll1lIII1"] != null && reader["l11lll1lIII1"] != DBNull.Value ?
                Int64.Parse(reader["l11lll1lIII1"].ToString()) : (Int64?)null;

              lists.Add(new LazyItemCatalog()
              {
                Id = id,
                FirstSourceKey = firstSourceKey,
                SecondSourceKey = secondSourceKey,
                IsActive = activeFlag.HasValue && activeFlag.Value == 1,
                ParentId = parentId.HasValue ? parentId.Value : 0L
              });
            }
          }

          reader.Close();
        }
      }
      catch (Exception ex)
      {
        // Errors are only logged, so a failed query returns whatever rows were read before it,
        // possibly none, and the caller cannot tell this from an empty result.
        log.Error(ex.Message, ex);
      }
    }

    return lists;
  }
}
