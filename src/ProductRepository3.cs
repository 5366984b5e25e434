using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 商品服务：销售、库存、盘点、报损、要货等界面按id、条码、分类查商品。每次调用打开并释放自己的连接，
/// 读写都经过 ProductRepository2。同一查询的几个方法名沿用各调用者的写法。
/// </summary>
internal sealed class ProductRepository3 : ServiceBase
{
    private ProductRepository2 repository;
    private static ProductRepository3 instance;

    private ProductRepository3()
    {
        repository = ProductRepository2.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductRepository3 GetInstance()
    {
        if (instance == null)
        {
            instance = new ProductRepository3();
        }
        return instance;
    }

    /// <summary>
    /// 按id查商品，没有时返回null
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Product2 FindById(long id)
    {
        return Read(conn => repository.GetById(id, conn));
    }

    public Product2 FindByProductId(long id) { return FindById(id); }

    public Product2 GetProduct(long id) { return FindById(id); }

    /// <summary>
    /// 按条码查商品（不论是否启用），没有时返回null
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Product2 FindByBarcode(string barcode)
    {
        return Read(conn => repository.GetByBarcode(barcode, conn));
    }

    public Product2 GetByBarcode(string barcode) { return FindByBarcode(barcode); }

    public Product2 GetProduct(string barcode) { return FindByBarcode(barcode); }

    /// <summary>
    /// 条码对应的启用商品，停用或没有时返回null
    /// </summary>
    public Product2 FindEnableProductByBarcode(string barcode)
    {
        Product2 product = FindByBarcode(barcode);
        return (product != null && product.Enable == EntityBase.ENABLE_ENABLED) ? product : null;
    }

    /// <summary>
    /// 条码以输入开头的启用商品列表（没有时为空列表），扫码处按条数加入商品或打开商品搜索
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Product2> FindProductEnableByBarcode(string barcode)
    {
        return Read(conn => repository.GetEnabledByBarcodePrefix(barcode, conn));
    }

    public List<Product2> SearchByBarcode(string barcode) { return FindProductEnableByBarcode(barcode); }

    public List<Product2> FindBy(string barcode) { return FindProductEnableByBarcode(barcode); }

    /// <summary>
    /// 条码以输入开头的启用商品的条码列表（没有时为空列表）
    /// </summary>
    public List<string> FindBarcodes(string barcode)
    {
        return FindProductEnableByBarcode(barcode).ConvertAll(p => p.Barcode);
    }

    /// <summary>
    /// 分类下的启用商品；分类id小于ID_NONE时为全部启用商品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Product2> GetByCategoryId(long categoryId)
    {
        return Read(conn => repository.GetByCategoryId(categoryId, conn));
    }

    /// <summary>
    /// 按分类（ID_NONE及以下为全部）和名称关键字查启用商品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Product2> FindByCategoryAndKeyword(long categoryId, string keyword)
    {
        return Read(conn => repository.GetByCategoryAndKeyword(categoryId, keyword, conn));
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public int CountAll()
    {
        return Read(conn => repository.CountProducts(conn));
    }

    /// <summary>
    /// 保存商品：已有的更新，没有的插入，失败时回滚
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(Product2 product)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                if (repository.ExistsById(product.Id, conn))
                {
                    repository.Update(product, conn);
                }
                else
                {
                    repository.Insert(product, conn);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    private T Read<T>(Func<SQLiteConnection, T> query)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return query(conn);
        }
    }
}
