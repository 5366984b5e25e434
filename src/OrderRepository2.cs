/*
 * Reads refunded transactions for one stall and day from SQLite, filtered by promotion ids and
 * optionally product ids. Each result row is one refund detail line. Rows whose plan date and time
 * pass CronMatcher.IsAllowed are folded into one HandoverSummaryData per transaction number, and
 * each row is appended as a RangeFilter. RefreshStocks then groups each transaction's lines by
 * combinatorial promotion id, loads bundles for those ids through the order pipeline's calculator,
 * and adds one standalone bundle per ungrouped line. Query errors are logged, and whatever was
 * read before the error still goes through RefreshStocks and is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data.SQLite;

class OrderRepository2 : DataAccessBase
{

    public OrderRepository2() { }

    /// <summary>
    /// 获取退款订单列表
    /// </summary>
    /// <param name="stallId"></param>
    /// <param name="currentDate"></param>
    /// <param name="promotionIds"></param>
    /// <param name="productIds"></param>
    /// <returns></returns>
    public List<HandoverSummaryData> QueryOrders(long? stallId, DateTime currentDate, List<long> promotionIds, List<long> productIds)
    {
        // The same yyyy-MM-dd string is the lower bound for plan_date and the exact day matched
        // against deal_time.
        string date = currentDate.ToString("yyyy-MM-dd");

        StringBuilder ProductIdSql = new StringBuilder();
        // The product filter is added only when productIds is non-empty; productIds itself must
        // not be null. For [5, 7] the loop writes "5,7," and Remove drops the trailing comma,
        // giving " AND product_id IN (5,7)".
        if (productIds.Count() > 0)
        {
            ProductIdSql.Append(" AND product_id IN (");
            for (int i = 0; i < productIds.Count(); i++)
            {
                ProductIdSql.Append(productIds[i]);
                ProductIdSql.Append(',');
            }
            ProductIdSql.Remove((ProductIdSql.Length - 1), 1);
            ProductIdSql.Append(')');
        }

        StringBuilder sql = new StringBuilder("SELECT t.id AS transaction_id,t.number AS transaction_no,t.deal_time,t.status,t.scene_content," +
            "t.total_fee,t.print_file_id,p.plan_date,p.plan_time,d.promotion_id,d.amount,d.combinatorial_promotion_id " +
            "FROM plan p ");
        sql.Append("INNER JOIN transaction_ t ON t.plan_id = p.id ");
        // With the refund_no IS NOT NULL condition below, this left join keeps only transactions
        // that have a refund record.
        sql.Append("LEFT JOIN refund_record r ON t.number = r.order_no ");
        sql.Append("INNER JOIN transaction_detail_refund d ON d.transaction_id= t.id ");
        sql.Append("INNER JOIN promotion pm ON d.promotion_id = pm.id ");
        sql.Append("LEFT JOIN `product` pd ON pd.`code`=d.product_code WHERE ");
        // plan_date is compared as text against the formatted date, and STRFTIME reduces deal_time
        // to its day so it can be compared to the same string.
        sql.Append("p.plan_date >= @PlanDate AND STRFTIME('%Y-%m-%d',t.deal_time) = @DealDate ");
        sql.Append("AND r.refund_no IS NOT NULL AND t.stall_id=@StallId ");
        sql.Append(ProductIdSql.ToString());
        // Promotion ids are written into the SQL as literal numbers, while the dates and stall id
        // are bound parameters.
        sql.Append(" AND pm.id IN (");
        sql.Append(string.Join(",", promotionIds));
        sql.Append(") ");
        // Grouping by transaction and detail row keeps every detail line once per transaction.
        // Each line's promotion is collected below.
        sql.Append("GROUP BY t.id, d.rowid");
        List<HandoverSummaryData> transactions = new List<HandoverSummaryData>();
        SQLiteConnection sqCon = OpenConnection();
        try
        {
            sqCon.Open();
            using (SQLiteCommand sqCmd = sqCon.CreateCommand())
            {
                sqCmd.CommandText = sql.ToString();
                sqCmd.Parameters.Add(new SQLiteParameter("@PlanDate", date));
                sqCmd.Parameters.Add(new SQLiteParameter("@DealDate", date));
                // A null stallId is bound as 0.
                sqCmd.Parameters.Add(new SQLiteParameter("@StallId", stallId.HasValue ? stallId.Value : 0L));

                SQLiteDataReader reader = sqCmd.ExecuteReader();
                while (reader.Read())
                {
                    string planDate = reader["plan_date"].ToString();
                    string planTime = reader["plan_time"].ToString();
                    // Rows whose plan date and time CronMatcher rejects for currentDate are
                    // skipped entirely.
                    if (CronMatcher.IsAllowed(currentDate, planDate, planTime))
                    {
                        long tId = long.Parse(reader["transaction_id"].ToString());
                        long tNo = long.Parse(reader["transaction_no"].ToString());
                        decimal totalFee = decimal.Parse(reader["total_fee"].ToString());
                        string sceneContent = reader["scene_content"].ToString();
                        long promotionId = long.Parse(reader["promotion_id"].ToString());
                        decimal promotionAmount = decimal.Parse(reader["amount"].ToString());
                        // NULL columns read back as empty strings, which become null here and 0
                        // further down.
                        long? combinatorialPromotionId = reader["combinatorial_promotion_id"].ToString() == string.Empty ? null : (long?)long.Parse(reader["combinatorial_promotion_id"].ToString());
                        long? fileId = reader["print_file_id"].ToString() == string.Empty ? null : (long?)long.Parse(reader["print_file_id"].ToString());
                        HandoverSummaryData t;
                        RangeFilter td;

                        // Transactions are keyed by number, stored in endTicks; startTicks holds
                        // the id and count holds the print file id, or 0. Only the first row of a
                        // transaction sets these header fields, and later rows reuse the entry
                        // found by the lookup below.
                        if (!transactions.Exists(m => m.endTicks == tNo))
                        {
                            t = new HandoverSummaryData
                                {
                                    startTicks = tId,
                                    endTicks = tNo,
                                    label = sceneContent,
                                    total = totalFee,
                                    count = fileId.HasValue ? fileId.Value : 0L,
                                    items = new List<RangeFilter>()
                                };
                            transactions.Add(t);
                        }
                        t = transactions.Where(m => m.endTicks == tNo).FirstOrDefault();

                        // startId is the detail's promotion id, and endId is its combinatorial
                        // promotion id, or 0 when it has none.
                        td = new RangeFilter { startId = promotionId, amount = promotionAmount };
                        td.endId = combinatorialPromotionId.HasValue ? combinatorialPromotionId.Value : 0L;
                        td.minimumAmount = 0m;
                        // payments is reset on every row and is only given its final value by
                        // RefreshStocks.
                        t.payments = new List<ExportBundle>();
                        t.items.Add(td);
                    }
                }
            }

        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so callers get a partial or empty list rather
            // than an error.
            log.Error(ex.Message, ex);
        }
        finally
        {
            sqCon.Close();
            sqCon.Dispose();
        }

        RefreshStocks(transactions);
        return transactions.ToList();
    }

    /// <summary>
    /// Builds each transaction's payments from its detail lines. Lines with endId &gt; 0 are
    /// grouped under that id. Each line with endId 0 gets its own bundle with bundleId 0 and
    /// version 1. Example: lines with endId 9, 9 and 0 give ids [9] and dict {9: [first, second]},
    /// plus one standalone bundle holding the third line.
    /// </summary>
    private void RefreshStocks(List<HandoverSummaryData> transactions)
    {
        foreach (HandoverSummaryData transaction in transactions)
        {
            Dictionary<long, List<RangeFilter>> dict = new Dictionary<long, List<RangeFilter>>();
            List<long> ids = new List<long>();
            List<ExportBundle> stocks = new List<ExportBundle>();
            foreach (RangeFilter td in transaction.items)
            {
                long promotionId = td.endId;
                // A positive endId marks a line that belongs to a combinatorial promotion.
                if (promotionId > 0)
                {
                    if (!ids.Contains(promotionId))
                    {
                        ids.Add(td.endId);
                    }

                    if (!dict.ContainsKey(td.endId))
                    {
                        dict.Add(td.endId, new List<RangeFilter>());
                    }
                    dict[td.endId].Add(td);

                }
                else
                {
                    ExportBundle stock = new ExportBundle();
                    stock.PrintItems.Add(td);
                    stock.version = 1;
                    stock.bundleId = 0;
                    stocks.Add(stock);
                }
            }

            // Bundles are fetched only for the distinct combinatorial ids, and the standalone
            // bundles are appended after them.
            List<ExportBundle> stocksFromDb = OrderPipeline.GetInstance().GetCalculator().GetPromotionStocks(ids, 0L);
            stocksFromDb.AddRange(stocks);

            foreach (ExportBundle item in stocksFromDb)
            {
                // A fetched bundle whose bundleId matches a group has its PrintItems replaced by
                // that transaction's grouped lines. Standalone bundles have bundleId 0, which is
                // never a key, so they keep their single line.
                if (dict.ContainsKey(item.bundleId))
                {
                    item.PrintItems = dict[item.bundleId];
                }
            }

            transaction.payments = stocksFromDb;
        }
    }
}
