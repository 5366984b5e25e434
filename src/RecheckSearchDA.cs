/*
 * Loads the ticket queries that are allowed on a given date and then attaches amount breakdowns to
 * them. QueryByDate builds a select from StringTable fragments plus an optional warehouse filter
 * and runs it on a connection that it opens and disposes itself. It keeps only the rows whose
 * include and exclude rules CronMatcher accepts for the date, then passes the results to
 * GetSummaryInfo. GetSummaryInfo indexes the models by StartTime through DetailLookup, reads
 * breakdown rows from a second query and adds each one to its owner's Tickets list. Both methods
 * log database errors and swallow them, so a caller may receive a partial list instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

internal sealed partial class SqliteDiscardRepository : DataAccessBase
{
    public List<TicketQuery> QueryByDate(Nullable<long> cycleCountId, DateTime criteriaDate, List<long> warehouseIds)
    {
        // The date is formatted once and bound twice below.
        String strDate = criteriaDate.ToString(StringTable.edr(-922842310));

        List<TicketQuery> models = new List<TicketQuery>();

        StringBuilder wareHouseWhereCondition = new StringBuilder();
        // An empty list leaves the filter empty, so no warehouse restriction is added. A null list
        // makes Count throw here, before any connection is opened.
        if (warehouseIds.Count() > 0)
        {
            wareHouseWhereCondition.Append(StringTable.edr(-922818119));
            for (int i = 0; i < warehouseIds.Count(); i++)
            {
                // Ids are written into the SQL text as numbers rather than bound as parameters.
                // With ids 3 and 7 the loop yields "3,7,", and the trailing comma is then removed
                // before ")" closes the list.
                wareHouseWhereCondition.Append(warehouseIds[i]);
                wareHouseWhereCondition.Append(",");
            }

            wareHouseWhereCondition.Remove(wareHouseWhereCondition.Length - 1, 1);
            wareHouseWhereCondition.Append(")");
        }

        StringBuilder sql = new StringBuilder(StringTable.edr(-922868007));
        sql.Append(StringTable.edr(-922868046));
        sql.Append(StringTable.edr(-922868121));
        sql.Append(StringTable.edr(-922867752));
        sql.Append(StringTable.edr(-922867827));
        sql.Append(StringTable.edr(-922867866));
        sql.Append(StringTable.edr(-922869541));
        sql.Append(StringTable.edr(-922869620));
        sql.Append(StringTable.edr(-922869663));
        sql.Append(StringTable.edr(-922869286));
        sql.Append(StringTable.edr(-922869361));
        sql.Append(StringTable.edr(-922869408));
        sql.Append(StringTable.edr(-922871351));
        sql.Append(StringTable.edr(-922869035));
        sql.Append(StringTable.edr(-922869106));
        sql.Append(StringTable.edr(-922869149));
        sql.Append(StringTable.edr(-922868780));
        sql.Append(StringTable.edr(-922868855));
        sql.Append(StringTable.edr(-922868894));
        sql.Append(StringTable.edr(-922866473));
        sql.Append(StringTable.edr(-922866552));
        sql.Append(StringTable.edr(-922866563));
        sql.Append(StringTable.edr(-922866218));
        sql.Append(StringTable.edr(-922866293));
        // Inserted between the fixed fragments; it is an empty string when no warehouses were
        // given.
        sql.Append(wareHouseWhereCondition.ToString());
        sql.Append(StringTable.edr(-922866305));
        sql.Append(StringTable.edr(-922865965));
        sql.Append(StringTable.edr(-922866044));
        sql.Append(StringTable.edr(-922866055));

        SQLiteConnection conn = OpenConnection();
        try
        {
            conn.Open();
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql.ToString();
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037592), strDate));
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037667), strDate));
                // A null cycleCountId is sent as 0.
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), cycleCountId.HasValue ? cycleCountId.Value : 0L));
                SQLiteDataReader dataReader = cmd.ExecuteReader();
                while (dataReader.Read())
                {
                    string includeRule = dataReader[StringTable.edr(-923262650)].ToString();
                    string excludeRule = dataReader[StringTable.edr(-923262600)].ToString();
                    // This filter runs in code, not in SQL: a row whose rules CronMatcher rejects
                    // for criteriaDate is dropped.
                    if (CronMatcher.IsAllowed(criteriaDate, includeRule, excludeRule))
                    {
                        TicketQuery m = new TicketQuery()
                        {
                            StartTime = Int64.Parse(dataReader[StringTable.edr(-923099226)].ToString()),
                            EndTime = Int32.Parse(dataReader[StringTable.edr(-923020085)].ToString()),
                            PageIndex = Int32.Parse(dataReader[StringTable.edr(-922865710)].ToString()),
                            PageSize = Int32.Parse(dataReader[StringTable.edr(-922865722)].ToString()),
                            IsDescending = bool.Parse(dataReader[StringTable.edr(-923262701)].ToString()),
                            MinAmount = Int32.Parse(dataReader[StringTable.edr(-923222060)].ToString()),
                            MaxAmount = Int32.Parse(dataReader[StringTable.edr(-923080325)].ToString())
                        };

                        models.Add(m);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // The error is logged and not rethrown, and models keeps the entries added before the
            // failure.
            log.Error(e.Message, e);
        }
        finally
        {
            conn.Dispose();
        }

        // Runs even after a failed query, on whatever models holds at that point.
        GetSummaryInfo(models);
        return models;
    }


    private void GetSummaryInfo(List<TicketQuery> models)
    {
        SQLiteDataReader dataReader = null;
        SQLiteConnection conn = null;

        DetailLookup lookup = new DetailLookup();
        lookup.DetailsById = new Dictionary<long, TicketQuery>();
        // Fills DetailsById from the models via lookup.Add, so a breakdown can only find models
        // returned by QueryByDate.
        models.ForEach(new Action<TicketQuery>(lookup.Add));

        // The breakdown query binds no parameters, so it reads every breakdown row and relies on
        // the lookup to keep only those that belong to the models.
        StringBuilder sql = new StringBuilder(StringTable.edr(-922865666));

        conn = OpenConnection();
        try
        {
            conn.Open();
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql.ToString();
                dataReader = cmd.ExecuteReader();
                while (dataReader.Read())
                {
                    Int32 pTotal = Int32.Parse(dataReader[StringTable.edr(-923087430)].ToString());
                    Decimal pDiscount = Decimal.Parse(dataReader[StringTable.edr(-922865832)].ToString());
                    Int32 pSubtotal = Int32.Parse(dataReader[StringTable.edr(-922865841)].ToString());
                    // Parsed as Int32 and widened to long for the dictionary lookup, whose keys
                    // are the models' StartTime values.
                    Int32 pId = Int32.Parse(dataReader[StringTable.edr(-922865823)].ToString());

                    AmountBreakdown breakdown = new AmountBreakdown()
                    {
                        Total = pTotal,
                        Discount = pDiscount,
                        Subtotal = pSubtotal
                    };
                    // A breakdown id that is not in DetailsById belongs to a ticket the query did
                    // not return, and that row is skipped.
                    TicketQuery owner;
                    if (lookup.DetailsById.TryGetValue(pId, out owner))
                    {
                        owner.Tickets.Add(breakdown);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // The error is logged and not rethrown; breakdowns attached before the failure stay on
            // their models.
            log.Error(e.Message, e);
        }
        finally
        {
            conn.Dispose();
        }
    }


    private sealed partial class DetailLookup
    {
        /// <summary>
        /// Must be assigned before Add is called; GetSummaryInfo sets it right after construction.
        /// </summary>
        public Dictionary<long, TicketQuery> DetailsById;

        public DetailLookup()
        {
        }

        /// <summary>
        /// Files a model under its key, the long that QueryByDate reads first (StartTime) and the
        /// breakdown rows carry, with an empty breakdown list to fill.
        /// </summary>
        public void Add(TicketQuery model)
        {
            // A model that already has a Tickets list keeps it, so new breakdowns are appended
            // after its existing entries.
            if (model.Tickets == null)
            {
                model.Tickets = new List<AmountBreakdown>();
            }
            // The indexer overwrites any earlier entry, so when two models share a StartTime only
            // the later one receives breakdowns.
            DetailsById[model.StartTime] = model;
        }
    }
}


/// <summary>
/// Extends PricedItem with one public long field, ReferenceId.
/// </summary>
internal sealed class CountedRecord : PricedItem
{
    public long ReferenceId;
}
