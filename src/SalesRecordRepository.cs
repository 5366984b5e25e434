/*
 * Collects promotion amounts recorded against one cashier shift on one day. GetSalesRecords builds
 * a two-branch SQL union: sale transactions come through their own promotion links, and return
 * transactions come through the links of the transaction they return. It joins the result to
 * tender rows to drop excluded tender types and runs the query. It then filters each row through
 * CronMatcher.IsAllowed and groups the surviving rows by work transaction id into StockQuery
 * objects whose Items hold the promotion ids. Database errors are logged, and whatever was
 * gathered up to that point is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;


internal sealed class SalesRecordRepository : DataAccessBase
{
    /// <summary>
    /// Queries the promotion summary (RuleId and Amount of a kind of promotion)
    /// </summary>
    /// <param name="shiftId">The shiftId</param>
    /// <param name="date">The date</param>
    /// <param name="saleChannels">The sale channels</param>
    /// <param name="ruleIds">The rule ids.</param>
    /// <returns>Returns the List of promotion summary (RuleId and Amount of a kind of promotion)</returns>
    public System.Collections.Generic.List<StockQuery> GetSalesRecords(long? shiftId, DateTime date, System.Collections.Generic.List<long> saleChannels, System.Collections.Generic.List<long> ruleIds)
    {
        // The yyyy-MM-dd form matches what SQLite's DATE() returns, so the query can compare it as
        // text and append a time to it to form the day's bounds.
        String strDate = date.ToString("yyyy-MM-dd");

        // Keyed by work transaction id so that several rows for one transaction merge into a
        // single entry; the order of the returned list follows the dictionary, which makes no
        // ordering promise.
        Dictionary<long, StockQuery> lstReturn = new Dictionary<long, StockQuery>();

        StringBuilder sbRuleIds = new StringBuilder();

        // An empty ruleIds adds no rule filter; this step runs outside the try block, so a null
        // list throws to the caller.
        if (ruleIds.Count() > 0)
        {
            sbRuleIds.Append(" and DPRL.RuleId in (");
            for (int i = 0; i < ruleIds.Count(); i++)
            {
                sbRuleIds.Append(ruleIds[i]);
                sbRuleIds.Append(",");
            }
            // Drops the trailing comma, so ids 3 and 7 give " and DPRL.RuleId in (3,7)".
            sbRuleIds.Remove(sbRuleIds.Length - 1, 1);
            sbRuleIds.Append(")");
        }

        // A transaction counts for the day if it began earlier and ended that day, or if it began
        // that day and has not ended; the bounds from 00:00:05.100 to 23:59:59.099 are compared as
        // text against the stored date-times.
        StringBuilder sb = new StringBuilder(@"
            select d.Id, Amount, TransType, TransactionId, PromotionId , FirstPromotionLevelId
            from 
            (
                select   
                    WTrans.Id, 
                    DValue as Amount, 
                    WTrans.TransType, 
                    WTrans.TransactionId, 
                    DPRL.PromotionId ,
                    sppr.FirstPromotionLevelId
                from WorkTransaction WTrans
                    join  TransDetailPromotionRuleLink AS DPRL on  WTrans.Id = DPRL.WorkTransactionId               
                    join SitePromotionRuleInfo as sppr on sppr.PromotionRuleId == DPRL.PromotionRuleId
                where WTrans.CashierShiftId = @shiftId  and WTrans.Status = 0 and DPRL.PromotionId >= @minSitePromotionId and DPRL.PromotionId <> 2500000000001                             
                    and (WTrans.TransType in (4, 501, 521, 541) and
                            (
                             (DATE(WTrans.BeginDateTime) < @beginDate and DATE(WTrans.EndDateTime) = @beginDate and WTrans.EndDateTime >= @minStorageTime and WTrans.EndDateTime >= @beginDate || ' 00:00:05.100' and WTrans.EndDateTime <= @beginDate || ' 23:59:59.099') or 
                             (DATE(WTrans.BeginDateTime) = @beginDate and WTrans.BeginStorageDateTime >= @minStorageTime and WTrans.BeginDateTime >= @beginDate || ' 00:00:05.100' and WTrans.BeginDateTime <= @beginDate || ' 23:59:59.099' and WTrans.EndDateTime is null)
                            )
                    )
                    ");
        sb.Append(sbRuleIds.ToString());
        // The second branch takes transactions of type 622 and joins through ReturnWorkTransId, so
        // their rows carry the promotion links of the transaction they point back to.
        sb.Append(@" 
                union all

                select   
                    WTrans.Id, 
                    DValue as Amount, 
                    WTrans.TransType, 
                    WTrans.TransactionId, 
                    DPRL.PromotionId ,
                    sppr.FirstPromotionLevelId
                from WorkTransaction WTrans
                    join  TransDetailPromotionRuleLink AS DPRL on  WTrans.ReturnWorkTransId = DPRL.WorkTransactionId  
                    join SitePromotionRuleInfo as sppr on sppr.PromotionRuleId == DPRL.PromotionRuleId
                where WTrans.CashierShiftId =@shiftId and WTrans.Status = 0 and DPRL.PromotionId >= @minSitePromotionId and DPRL.PromotionId <> 2500000000001 
                    and WTrans.TransType = 622
                    and 
                    (
                        (DATE(WTrans.BeginDateTime) < @beginDate and DATE(WTrans.EndDateTime) =@beginDate  and  WTrans.EndDateTime >= @minStorageTime and  WTrans.EndDateTime >= @beginDate || ' 00:00:05.100' and  WTrans.EndDateTime <=  @beginDate || ' 23:59:59.099') or
                        (DATE(WTrans.BeginDateTime) =@beginDate and  WTrans.BeginStorageDateTime >= @minStorageTime and WTrans.BeginDateTime >= @beginDate || ' 00:00:05.100' and WTrans.BeginDateTime <=  @beginDate || ' 23:59:59.099' and  WTrans.EndDateTime is null)                                            
                    )");
        sb.Append(@"
            )
            as d");
        // The tender types in saleChannels are written into the SQL as a literal list instead of
        // being bound as parameters.
        sb.Append(@" Join WorkTendertransaction WTT on WTT.TransactionId = d.TransactionId and WTT.TransType = d.TransType 
                      Join Tender t on t.TenderID = WTT.TenderID   where t.TenderType not in (" + string.Join<long>(",", saleChannels) + ")");

        SQLiteConnection dbConnection = OpenConnection();
        try
        {
            dbConnection.Open();
            SQLiteCommand dbCommand = dbConnection.CreateCommand();
            try
            {
                dbCommand.CommandText = sb.ToString();
                dbCommand.Parameters.Add(new SQLiteParameter("@minStorageTime", strDate));
                dbCommand.Parameters.Add(new SQLiteParameter("@beginDate", strDate));
                // A null shiftId is bound as 0.
                dbCommand.Parameters.Add(new SQLiteParameter("@shiftId", (shiftId != null) ? (long)shiftId : 0));
                
                SQLiteDataReader dbReader = dbCommand.ExecuteReader();
                while (dbReader.Read())
                {
                    String firstPromotionLevelId = dbReader["OuterPromotionLevelId"].ToString();
                    String FirstPromotionIdString = dbReader["FirstPromotionLevelId"].ToString();
                    // Rows rejected by CronMatcher.IsAllowed for this date are skipped entirely
                    // and add nothing to the result.
                    if (CronMatcher.IsAllowed(date, firstPromotionLevelId, FirstPromotionIdString))
                    {
                        object differDValue = dbReader["DiffDValue"];
                        decimal? ddla = null;
                        // A null difference value leaves MinPrice null, while a null rule id below
                        // becomes WarehouseId 0.
                        if (differDValue != null && differDValue != DBNull.Value) { ddla = decimal.Parse(differDValue.ToString()); }

                        object d = dbReader["DiffPromotionRuleId"];
                        long? differPromotionRuleId = null;
                        if (d != null && d != DBNull.Value) { differPromotionRuleId = long.Parse(d.ToString()); }

                        long wtId = long.Parse(dbReader["WorkTransactionId"].ToString());
                        long promotionId = long.Parse(dbReader["PromotionId"].ToString());
                        long maxItemLevelId = long.Parse(dbReader["MaxItemLevelId"].ToString());
                        decimal d1 = decimal.Parse(dbReader["DValue"].ToString());
                        // Only the first row of a transaction sets the StockQuery's values; later
                        // rows for the same id only append their promotion id, so their amounts
                        // are not added.
                        if (!lstReturn.ContainsKey(wtId))
                        {
                            StockQuery pttm = new StockQuery()
                            {
                                ProductId = maxItemLevelId,
                                CategoryId = wtId,
                                MaxPrice = d1,
                                WarehouseId = differPromotionRuleId != null ? (long)differPromotionRuleId : 0,
                                MinPrice = ddla,
                                Items = new List<RecordStamp>()
                            };
                            lstReturn.Add(wtId, pttm);
                        }
                        StockQuery ptt = lstReturn[wtId];
                        RecordStamp pm = new RecordStamp()
                        {
                            Identifier = promotionId,
                        };
                        ptt.Items.Add(pm);
                    }
                }
            }
            finally
            {
                if (dbCommand != null)
                {
                    dbCommand.Dispose();
                }
            }
        }
        catch (System.Exception ex)
        {
            // The exception is swallowed after logging, so apart from the log a failure looks the
            // same to the caller as an empty result.
            log.Error(ex.Message, ex);
        }
        finally
        {
            if (dbConnection != null)
            {
                dbConnection.Dispose();
            }
        }
        return lstReturn.Values.ToList<StockQuery>();
    }
}
