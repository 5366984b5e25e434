/*
 * Loads the active products attached to one promotion rule from the local SQLite database and
 * returns them as AreaInfo objects. LoadRules runs one parameterised query, reads each row, and
 * copies the product id, rule id, name, barcode and discount flag into the result list.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System;

/// <summary>
/// 会员特売商品管理数据访问对象
/// 维护classification_detail表的数据
/// </summary>
sealed class PromotionRuleLoader : DataAccessBase
{	

	/// <summary>
	/// 会员特売商品管理数据访问对象
	/// </summary>
	public PromotionRuleLoader()
	{
        
	}
	
	/// <summary>
	/// 根据会员特売ID查找会员特売商品集合
	/// </summary>
	/// 
	/// <param name="p_lngId">会员特売ID</param>
	/// 
	/// <returns>会员特売商品集合</returns>  
	public List<AreaInfo> LoadRules(long? p_lngId)
	{
		List<AreaInfo> clsNetMedias = new List<AreaInfo>();
		
		// A null or non-positive id returns the empty list without opening a connection.
		if (!p_lngId.HasValue || p_lngId.Value <= 0)
		{
			return clsNetMedias;
		}

		// A product must have state 1 and a classification_detail row for the rule. The left join
		// keeps products that have no classfication_promotion row for that rule. The one parameter
		// is used in both places.
		StringBuilder sbSQL = new StringBuilder("select p.GdsId, p.GdsName, p.BarCode, p.Price, p.IsCustomerDiscount,c.PromotionRuleId ");
        sbSQL.Append("from (select a.GdsId,a.GdsName,a.BarCode,a.Price,a.IsCustomerDiscount ");
        sbSQL.Append("from gds a where ");
        sbSQL.Append("exists(select 1 from classification_detail b ");
        sbSQL.Append("where b.PromotionRuleId = @PROMOTION_RULE_ID and a.GdsId = b.ClassficiationCode) and a.state=1) p ");
        sbSQL.Append("left join classfication_promotion c on p.GdsId=c.ClassficiationCode and c.PromotionRuleId = @PROMOTION_RULE_ID;");
		using ( SQLiteConnection conn = OpenConnection() )
		{
			try
			{
				// Open SQLite Connection
				conn.Open();
				
				using( SQLiteCommand cmd = conn.CreateCommand() )
				{
					cmd.CommandText = sbSQL.ToString();
					cmd.Parameters.Add(new SQLiteParameter("@PROMOTION_RULE_ID", p_lngId));
					
					SQLiteDataReader reader = cmd.ExecuteReader();			
					while (reader.Read())
					{
						// Values are read as text and parsed, so GdsId, BarCode and
						// IsCustomerDiscount must hold integer text. A non-numeric value throws
						// and ends the read through the catch below.
						long GdsId = Int64.Parse(reader["GdsId"].ToString());
						// A null PromotionRuleId from the left join is read as 0.
						long PromotionRuleId = reader["PromotionRuleId"] == DBNull.Value ? 0 : Int64.Parse(reader["PromotionRuleId"].ToString());
						String GdsName = reader["GdsName"].ToString();
						long Barcode = Int64.Parse(reader["BarCode"].ToString());
						Int32 IsMember = Int32.Parse(reader["IsCustomerDiscount"].ToString());
						
						// The columns map as Identifier = GdsId, Timestamp = PromotionRuleId,
						// Label = GdsName, Sequence = barcode and Status = IsCustomerDiscount.
						AreaInfo clsCustomerProduct = new AreaInfo();
						clsCustomerProduct.Identifier = GdsId;
						clsCustomerProduct.Timestamp = PromotionRuleId;
						clsCustomerProduct.Label = GdsName;
						clsCustomerProduct.Sequence = Barcode;
						clsCustomerProduct.Status = IsMember;
						clsNetMedias.Add(clsCustomerProduct);
					}
				}
			}
			catch( Exception ex )
			{
				// Errors are logged and not rethrown, so the caller gets the rows added before the
				// failure, possibly none.
				log.Error( ex.Message, ex );
			}
		}

		return clsNetMedias;
	}
}
