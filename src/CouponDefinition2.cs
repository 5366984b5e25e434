/*
 * Holds coupon settings in a plain property bag and persists coupon records through one shared
 * service that sits over RecordRepository2. CouponService is created lazily by GetInstance and
 * keeps one repository reference for its lifetime. Each public service method gets its own SQLite
 * connection from DatabaseSetup, opens it, passes it to the repository and disposes it before
 * returning, so callers never handle connections. Save, DeleteByIds and DeleteAll run in a
 * transaction that is rolled back, logged and rethrown as DataAccessException on failure. SaveAll
 * writes item by item and reports failure through its return value instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 优惠券信息
/// </summary>
internal sealed class CouponDefinition2 : EntityBase
{
    /// <summary>
    /// Backing fields for the properties below. No setter validates, converts or range-checks, so
    /// dates and times stay in whatever string form callers assign, and the 0/1 flags accept any
    /// int.
    /// </summary>
    private string name;
    private int couponType;
    private int codeLength;
    private string startDate;
    private string endDate;
    private string avaliableBeginTime;
    private string avaliableEndTime;
    private int avaliableQuantity;
    private int avaliableDays;
    private int printingRequireCustomer;
    private int printingRequireAmount;
    /// <summary>
    /// Unlike printingRequireAmount, which is an int, this order-amount threshold is a decimal, so
    /// fractional amounts fit here but not in the printing threshold.
    /// </summary>
    private decimal requiredAmount;
    private int canUseJustInTime;
    private int printable;
    private int salable;
    private decimal sellingPrice;
    private string couponTemplate;
    private string defaultImagePath;
    private string description;
    /// <summary>
    /// Leaves every field at its default: strings are null, and ints and decimals are zero, which
    /// by the property notes means no printing limits and no required amount.
    /// </summary>
    public CouponDefinition2()
    {

    }
    /// <summary>
    /// 优惠券名称
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    /// <summary>
    /// 优惠券类型
    /// <para>1计数</para>
    /// <para>2时限</para>
    /// </summary>
    public int CouponType
    {
        get { return couponType; }
        // Any int is stored; nothing here ties CouponType to which of AvaliableQuantity or
        // AvaliableDays is filled.
        set { couponType = value; }
    }

    /// <summary>
    /// 优惠券验证码长度
    /// </summary>
    public int CodeLength
    {
        get { return codeLength; }
        set { codeLength = value; }
    }

    /// <summary>
    /// 开始使用日期
    /// <para>yyyy-mm-dd</para>
    /// </summary>
    public string StartDate
    {
        get { return startDate; }
        set { startDate = value; }
    }
    /// <summary>
    /// 结束使用日期
    /// <para>yyyy-mm-dd</para>
    /// </summary>
    public string EndDate
    {
        get { return endDate; }
        set { endDate = value; }
    }

    /// <summary>
    /// 每天可用开始时间
    /// <para>hh:MM:ss</para>
    /// </summary>
    public string AvaliableBeginTime
    {
        get { return avaliableBeginTime; }
        set { avaliableBeginTime = value; }
    }

    /// <summary>
    /// 每天可用结束时间
    /// <para>hh:MM:ss</para>
    /// </summary>
    public string AvaliableEndTime
    {
        get { return avaliableEndTime; }
        set { avaliableEndTime = value; }
    }

    /// <summary>
    /// 计数优惠券可以使用的次数大于0
    /// </summary>
    public int AvaliableQuantity
    {
        get { return avaliableQuantity; }
        set { avaliableQuantity = value; }
    }

    /// <summary>
    /// 时限优惠券可以使用的天数大于0
    /// </summary>
    public int AvaliableDays
    {
        get { return avaliableDays; }
        set { avaliableDays = value; }
    }

    /// <summary>
    /// 优惠券打印人数,为0时不限制
    /// </summary>
    public int PrintingRequireCustomer
    {
        get { return printingRequireCustomer; }
        set { printingRequireCustomer = value; }
    }
    /// <summary>
    /// 优惠券打印金额,为0时不限制
    /// <para>(以订单中商品总额为准，不考虑优惠！)</para>
    /// </summary>
    public int PrintingRequireAmount
    {
        get { return printingRequireAmount; }
        set { printingRequireAmount = value; }
    }
    /// <summary>
    /// 使用优惠券时订单金额限制,为0时不限制
    /// </summary>
    public decimal RequiredAmount
    {
        get { return requiredAmount; }
        set { requiredAmount = value; }
    }

    /// <summary>
    /// 优惠券可以及时使用
    /// <para>0否</para>
    /// <para>1是</para>
    /// </summary>
    public int CanUseJustInTime
    {
        get { return canUseJustInTime; }
        set { canUseJustInTime = value; }
    }
    /// <summary>
    /// 优惠券可打印
    /// <para>0否</para>
    /// <para>1是</para>
    /// </summary>
    public int Printable
    {
        get { return printable; }
        set { printable = value; }
    }

    /// <summary>
    /// 优惠券可销售
    /// <para>0否</para>
    /// <para>1是</para>
    /// </summary>
    public int Salable
    {
        get { return salable; }
        set { salable = value; }
    }

    /// <summary>
    /// 优惠券当前销售价格
    /// </summary>
    public decimal SellingPrice
    {
        get { return sellingPrice; }
        set { sellingPrice = value; }
    }

    /// <summary>
    /// 优惠券模板内容
    /// <para>HTML格式</para>
    /// </summary>
    public string CouponTemplate
    {
        get { return couponTemplate; }
        set { couponTemplate = value; }
    }

    /// <summary>
    /// 优惠券默认图片URL
    /// </summary>
    public string DefaultImagePath
    {
        get { return defaultImagePath; }
        set { defaultImagePath = value; }
    }
    /// <summary>
    /// 优惠券简介
    /// </summary>
    public string Description
    {
        get { return description; }
        set { description = value; }
    }
}
/// <summary>
/// 优惠券数据库操作DAO
/// </summary>
internal sealed class CouponService : ServiceBase
{

    /// <summary>
    /// Fetched once in the constructor and shared by every call; the service never replaces it.
    /// </summary>
    private RecordRepository2 repository;

    /// <summary>
    /// Set on the first GetInstance call and kept from then on; it is null until then.
    /// </summary>
    private static CouponService instance = null;

    private CouponService()
    {
        repository = RecordRepository2.GetInstance();
    }

    /// <summary>
    /// 优惠券数据库操作
    /// @return 一个CouponService实例
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CouponService GetInstance()
    {
        // The static method is Synchronized, which locks on the type, so two threads racing here
        // cannot both see null and build two services.
        if (instance == null)
        {
            instance = new CouponService();
        }
        return instance;
    }

    /// <summary>
    /// 通过优惠券ID查询优惠券
    /// </summary>
    /// <param name="couponId">优惠券ID</param>
    /// <returns>优惠券,不存在时为null</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ContentEntity GetById(long couponId)
    {
        // Starts as null and is replaced by whatever the repository returns for the ID.
        ContentEntity sdkCoupon = null;
        // Every method gets a fresh connection and opens it itself. The using block disposes it
        // even when the repository call throws, and exceptions on these read paths are not
        // wrapped.
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            sdkCoupon = repository.GetRecordById(couponId, conn);
        }
        return sdkCoupon;
    }

    /// <summary>
    /// 通过优惠券启用状态查询优惠券
    /// </summary>
    /// <param name="enableVal">启用状态<para>0禁用</para><para>1启用</para></param>
    /// <returns>优惠券列表</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ContentEntity> GetByStatus(int enableVal)
    {
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The return happens inside using, so the connection is disposed after the repository
            // call has produced the list and before the caller sees it.
            return repository.GetRecordsByEnable(enableVal, conn);
        }
    }
    /// <summary>
    /// 查询所有可用的优惠券
    /// </summary>
    /// <returns>优惠券列表</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ContentEntity> GetAll()
    {
        // Synchronized instance methods lock on this object and the lock is reentrant, so calling
        // GetByStatus while already holding it does not deadlock.
        return this.GetByStatus(EntityBase.ENABLE_ENABLED);
    }
    /// <summary>
    /// 判断优惠券是否存在
    /// </summary>
    /// <param name="couponId">优惠券ID</param>
    /// <returns>存在返回真，否则假</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long couponId)
    {
        // The initial true is always overwritten: if opening or the query fails, the exception
        // propagates instead of this value being returned.
        bool exists = true;
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exists = repository.RecordExists(couponId, conn);
        }

        return exists;
    }

    /// <summary>
    /// 根据优惠券添加或更新
    /// </summary>
    /// <param name="sdkCoupon">优惠券</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(ContentEntity sdkCoupon)
    {
        // Null coupons and IDs at or below ID_NONE are ignored without error, so an entity with no
        // ID yet is never written by this method.
        if ((object)sdkCoupon == null || sdkCoupon.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Declared outside try so the catch can tell whether a transaction was begun. If Open
            // or BeginTransaction fails, it is still null and no rollback is tried.
            System.Data.SQLite.SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                // Upsert: an existing ID is updated in place, otherwise a new row is inserted.
                // Both the check and the write run on the connection that holds the transaction.
                if (repository.RecordExists(sdkCoupon.Id, conn))
                {
                    repository.UpdateRecord(sdkCoupon, conn);
                }
                else
                {
                    repository.InsertRecord(sdkCoupon, conn);
                }

                trans.Commit();

            }
            catch (Exception ex)
            {
                if ((object)trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                // The original exception is kept as the inner exception, so callers see
                // DataAccessException carrying the underlying cause and message.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    /// <summary>
    /// 批量更新优惠券
    /// </summary>
    /// <param name="couponlist">优惠券列表</param>
    /// <returns>成功返回真，失败返回假</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<ContentEntity> couponlist)
    {
        // Starts true and is only flipped to false by a failing item. A null or empty list returns
        // true without opening a connection.
        bool result = true;
        if (couponlist == null || couponlist.Count == 0)
        {
            return result;
        }
        // Not a using block; the finally below disposes it. There is no transaction, so each write
        // stands on its own, and earlier items stay written when a later one fails.
        System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false);
        try
        {
            // A failure to open is not caught here; it propagates to the caller after the finally
            // disposes the connection.
            conn.Open();
            foreach (ContentEntity coupon in couponlist)
            {
                try
                {
                    // Unlike Save, there is no null or ID_NONE check. A null entry throws inside
                    // the inner try and only marks the batch as failed.
                    if (repository.RecordExists(coupon.Id, conn))
                    {
                        repository.UpdateRecord(coupon, conn);
                    }
                    else
                    {
                        repository.InsertRecord(coupon, conn);
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the loop continues. With three coupons where the
                    // second fails, the first and third are still saved and false is returned.
                    result = false;
                    Logger.Error(ex);
                }
            }

        }
        finally
        {
            if ((object)conn != null)
            {
                conn.Dispose();
            }
        }
        return result;
    }
    /// <summary>
    /// 通过优惠券ID批量失效优惠券
    /// </summary>
    /// <param name="couponIdList">优惠券ID列表</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> couponIdList)
    {
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                // The whole list goes to the repository in one call within one transaction, so an
                // exception rolls back the entire batch.
                repository.DeleteRecordsByIds(couponIdList, conn);
                trans.Commit();

            }
            catch (Exception ex)
            {
                if ((object)trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }


    /// <summary>
    /// 清除全部优惠券
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                // Drops the repository's tables rather than deleting rows, inside a transaction
                // that is rolled back if the drop fails.
                repository.DropTables(conn);
                trans.Commit();

            }
            catch (Exception ex)
            {
                if ((object)trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Only forwards to SaveAll, so item failures come back as false while a failure to open the
    /// connection still throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<ContentEntity> couponList)
    {
        return this.SaveAll(couponList);
    }


}
