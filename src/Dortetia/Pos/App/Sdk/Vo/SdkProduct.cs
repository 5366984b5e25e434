/*
 * A product record: category and supplier ids, name and barcode, buy and sell prices, stock with
 * optional bounds, extra price levels, production date and shelf life, unit name, PLU code, four
 * free attribute strings, discount, point and gift flags and a description.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkProduct : BaseSdkVO
    {
        /// <summary>
        /// Calls the base directly with ID_NONE as the id.
        /// </summary>
        public SdkProduct()
            : base(ID_NONE)
        {
        }

        public SdkProduct(long id)
            : base(id)
        {
        }

        public long CategoryId { get; set; }
        public long SupplierId { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public decimal BuyPrice { get; set; }
        public decimal SellPrice { get; set; }
        public decimal Stock { get; set; }
        /// <summary>
        /// MaxStock and MinStock are nullable, so either bound can be absent; Stock itself always
        /// has a value.
        /// </summary>
        public decimal? MaxStock { get; set; }
        public decimal? MinStock { get; set; }
        public string Pinyin { get; set; }

        /// <summary>
        /// 第二售价
        /// </summary>
        public decimal? SellPrice2 { get; set; }

        /// <summary>
        /// 第三售价
        /// </summary>
        public decimal? CustomerPrice { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public string ProductionDate { get; set; }

        /// <summary>
        /// 保质期天数
        /// </summary>
        public int? ShelfLife { get; set; }

        public string BaseUnitName { get; set; }
        public string PluCode { get; set; }
        /// <summary>
        /// Four generic attribute strings; this class gives them no fixed meaning.
        /// </summary>
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
        public string Attribute3 { get; set; }
        public string Attribute4 { get; set; }

        /// <summary>
        /// IsCustomerDiscount is a non-null int while IsPoint and IsGift below are nullable, so
        /// only those two can be left unset.
        /// </summary>
        public int IsCustomerDiscount { get; set; }

        public int? IsPoint { get; set; }

        public int? IsGift { get; set; }

        public string Description { get; set; }
    }
}
