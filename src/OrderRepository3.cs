/*
 * Loads bills for one date from SQLite, each with its grouped setting rows, then copies values
 * from promotion stock records onto those groups. FindBills builds its query text from StringTable
 * pieces plus an optional id list, runs it on its own connection, and keeps only rows that
 * CronMatcher.IsAllowed accepts for the date; LoadBundles runs on that same open connection while
 * the outer reader is still reading. After the connection closes, OrderLoadState gathers every
 * bundle id, fetches the matching groups in one GetPromotionStocks call and writes their version
 * back onto the bills' bundles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Data.SQLite;

internal sealed partial class OrderRepository3 : DataAccessBase
{
    public List<Bill> FindBills(long? customerId, DateTime date, List<long> typeIds)
    {
        System.Text.StringBuilder sql;
        System.Data.SQLite.SQLiteDataReader reader;
        // The date is turned into text once and bound to two parameters below, so both comparisons
        // see the same string.
        string dateText = date.ToString(StringTable.Get(-922842310));
        var bills = new List<Bill>();
        var builder4 = new System.Text.StringBuilder();
        // A null list throws here, before any connection is opened; an empty list leaves the
        // fragment empty, so no id filter text is added to the query.
        if (typeIds.Count() > 0)
        {
            builder4.Append(StringTable.Get(-922818119));
            for (int i = 0; i < typeIds.Count(); i++)
            {
                builder4.Append(typeIds[i]);
                builder4.Append(',');
            }
            // Drops the trailing comma: for typeIds [3, 7] the fragment becomes the prefix
            // followed by "3,7" and a closing parenthesis.
            builder4.Remove(builder4.Length - 1, 1);
            builder4.Append(')');
        }
        sql = new System.Text.StringBuilder(StringTable.Get(-922864731));
        sql.Append(StringTable.Get(-922864895));
        sql.Append(StringTable.Get(-922862339));
        sql.Append(StringTable.Get(-922862503));
        sql.Append(StringTable.Get(-922862539));
        sql.Append(StringTable.Get(-922862191));
        sql.Append(StringTable.Get(-922862259));
        sql.Append(StringTable.Get(-922862295));
        sql.Append(StringTable.Get(-922861947));
        sql.Append(StringTable.Get(-922861983));
        sql.Append(StringTable.Get(-922861603));
        sql.Append(StringTable.Get(-922861639));
        sql.Append(StringTable.Get(-922861803));
        sql.Append(StringTable.Get(-922871351));
        sql.Append(StringTable.Get(-922863375));
        sql.Append(StringTable.Get(-922863443));
        sql.Append(StringTable.Get(-922863607));
        sql.Append(StringTable.Get(-922863131));
        sql.Append(StringTable.Get(-922863295));
        sql.Append(StringTable.Get(-922863299));
        sql.Append(StringTable.Get(-922862951));
        sql.Append(StringTable.Get(-922862987));
        sql.Append(StringTable.Get(-922862639));
        sql.Append(StringTable.Get(-922862707));
        sql.Append(StringTable.Get(-922866293));
        sql.Append(builder4.ToString());
        sql.Append(StringTable.Get(-922866305));
        sql.Append(StringTable.Get(-922862743));
        sql.Append(StringTable.Get(-922862846));
        sql.Append(StringTable.Get(-922860290));
        sql.Append(StringTable.Get(-922860454));
        using (var connection2 = this.OpenConnection())
        {
            try
            {
                // Opened inside the try, so a failure to connect is logged rather than thrown, and
                // the method goes on with an empty list.
                connection2.Open();
                using (SQLiteCommand command = connection2.CreateCommand())
                {
                    command.CommandText = sql.ToString();
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923037592), dateText));
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923037667), dateText));
                    // A missing customer id is bound as 0.
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923080364), customerId.HasValue ? customerId.Value : 0L));
                    reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        object enabledValue;
                        object ownerValue;
                        string str2 = reader[StringTable.Get(-923262650)].ToString();
                        string str3 = reader[StringTable.Get(-923262600)].ToString();

                        // Rows that CronMatcher.IsAllowed rejects for the requested date are
                        // dropped without being parsed.
                        if (CronMatcher.IsAllowed(date, str2, str3))
                        {
                            // Parse throws on empty or malformed text; the outer catch logs it and
                            // stops reading, so bills added before that row are still returned.
                            long billId = long.Parse(reader[StringTable.Get(-923020085)].ToString());
                            long typeId = long.Parse(reader[StringTable.Get(-923099226)].ToString());
                            decimal amount = decimal.Parse(reader[StringTable.Get(-923207527)].ToString());
                            decimal discount = decimal.Parse(reader[StringTable.Get(-923207454)].ToString());
                            enabledValue = reader[StringTable.Get(-923262701)];
                            int? enabled = null;
                            // DBNull or null leaves enabled unset, and IsActive is then false;
                            // only a stored value of exactly 1 makes a bill active, so 0 or 2 both
                            // give false.
                            if (enabledValue != null && enabledValue != DBNull.Value)
                            {
                                enabled = new int?(int.Parse(enabledValue.ToString()));
                            }
                            ownerValue = reader[StringTable.Get(-923080325)];
                            long? ownerId = null;
                            // A missing owner becomes SupplierId 0 below.
                            if (ownerValue != null && ownerValue != DBNull.Value)
                            {
                                ownerId = new long?(long.Parse(ownerValue.ToString()));
                            }
                            var item = new Bill
                            {
                                Id = billId,
                                TicketId = typeId,
                                Amount = amount,
                                Discount = discount,
                                ProductId = 0L,
                                IsActive = enabled.HasValue && (enabled.Value == 1),
                                SupplierId = ownerId.HasValue ? ownerId.Value : 0L
                            };
                            // Runs a second command on the same connection while the outer reader
                            // is still open; an exception here ends the whole loop through the
                            // outer catch.
                            item.Lines = this.LoadBundles(connection2, item.Id, item.TicketId);
                            bills.Add(item);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are only logged; the partial list continues into the group step below.
                this.log.Error(exception.Message, exception);
            }
        }
        var locals = new OrderLoadState
        {
            GroupIdMap = new Dictionary<long, long>()
        };
        // Maps every bundle id found on any bill to that bill's id; only the keys are used
        // afterwards, so a bundle id shared by two bills is requested once.
        bills.ForEach(new Action<Bill>(locals.CollectGroupId));
        // One call fetches groups for all collected ids, even when the list is empty; the second
        // argument is always 0 here.
        locals.Groups = OrderPipeline.GetInstance().GetCalculator().GetPromotionStocks(locals.GroupIdMap.Keys.ToList<long>(), 0L);
        bills.ForEach(new Action<Bill>(locals.AttachGroups));
        return bills;
    }

    private List<ExportBundle> LoadBundles(SQLiteConnection connection, long billId, long typeId)
    {
        System.Text.StringBuilder sql;
        var dics = new Dictionary<long, ExportBundle>();
        // The query pieces must use the two parameter names bound below for the bill id and the
        // type id.
        sql = new System.Text.StringBuilder(StringTable.Get(-922860490));
        sql.Append(StringTable.Get(-922860046));
        sql.Append(StringTable.Get(-922860146));
        sql.Append(StringTable.Get(-922860214));
        sql.Append(StringTable.Get(-922860282));
        sql.Append(StringTable.Get(-922859838));
        sql.Append(StringTable.Get(-922859874));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), billId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923271115), typeId));
            //创建reader.
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ExportBundle bundle;
                    long startId = long.Parse(reader[StringTable.Get(-923099226)].ToString());
                    long endId = long.Parse(reader[StringTable.Get(-923094381)].ToString());
                    long bundleId = long.Parse(reader[StringTable.Get(-923220102)].ToString());
                    // Rows sharing a bundle id are folded into one ExportBundle, so the result has
                    // one entry per distinct bundle id, each with one PageQuery per row.
                    if (!dics.Keys.Contains<long>(bundleId))
                    {
                        bundle = new ExportBundle
                        {
                            bundleId = bundleId
                        };
                        dics.Add(bundleId, bundle);
                    }
                    else
                    {
                        bundle = dics[bundleId];
                    }
                    // Offset carries the bundle id and limit the bill id, tying each row back to
                    // its group and its bill.
                    PageQuery item = new PageQuery
                    {
                        start = startId,
                        end = endId,
                        offset = bundleId,
                        limit = billId
                    };
                    bundle.SettingItems.Add(item);
                }
            }
        }
        // Exceptions from parsing or the query are not caught here and reach the catch in
        // FindBills.
        return dics.Values.ToList<ExportBundle>();
    }

    private sealed partial class OrderLoadState
    {
        /// <summary>
        /// Bundle id to bill id; a later bill with the same bundle id overwrites the earlier value.
        /// </summary>
        public Dictionary<long, long> GroupIdMap;
        /// <summary>
        /// Null until FindBills assigns the result of GetPromotionStocks; AttachGroups treats null
        /// as no groups.
        /// </summary>
        public List<ExportBundle> Groups;
        public Action<ExportBundle> GroupLoader;
        public Action<ExportBundle> GroupFinisher;

        public void CollectGroupId(Bill bill)
        {
            foreach (ExportBundle bundle in bill.Lines)
            {
                GroupIdMap[bundle.bundleId] = bill.Id;
            }
        }

        /// <summary>
        /// Each bundle takes the unit count of its group setting; a bundle without one keeps 0.
        /// </summary>
        public void AttachGroups(Bill bill)
        {
            foreach (ExportBundle bundle in bill.Lines)
            {
                // Linear search per bundle; the first group with an equal bundle id wins, and a
                // null Groups list skips every bundle.
                ExportBundle group = Groups == null ? null : Groups.Find(g => g.bundleId == bundle.bundleId);
                if (group != null)
                {
                    bundle.version = group.version;
                }
            }
        }
    }

    private sealed class GroupHolder
    {
        public ExportBundle Group;
    }
}
