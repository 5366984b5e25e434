/*
 * Stores product requests and their items in the local SQLite database. It works behind a
 * singleton that holds three data-access objects: one for request headers, one for items and one
 * for products. Each public method opens its own connection from DatabaseSetup, calls Open on it
 * and disposes it at the end. All of them are Synchronized, so calls through the instance run one
 * at a time. Writes run in a transaction that is committed at the end or rolled back on any
 * exception, which is then logged and rethrown as DataAccessException. GetAll loads the headers,
 * attaches their items, and swaps each item's product for the local product record found by
 * barcode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class ProductRequestRepository : ServiceBase
{
    private RecordRepository4 _dao;
    private ProductRequestItemDao _itemService;
    private ProductRepository2 _productSeriver;
    private static ProductRequestRepository _instance;

    private ProductRequestRepository()
        : base()
    {
        this._dao = RecordRepository4.GetInstance();
        this._itemService = ProductRequestItemDao.GetInstance();
        this._productSeriver = ProductRepository2.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductRequestRepository GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ProductRequestRepository();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductRequestSummary FindByUid(String uid)
    {
        ProductRequestSummary productRequest = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            productRequest = _dao.FindByUid(uid, conn);
        }
        return productRequest;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductRequestSummary> GetAll()
    {
        List<ProductRequestSummary> productRequests = new List<ProductRequestSummary>();
        // 加载产品请求
        // 获取可用的连接
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            // The empty list created above is replaced by the DAO's list, and all item and product
            // lookups below reuse this one connection.
            productRequests = _dao.SelectAll(cnn);
            foreach (ProductRequestSummary productRequest in productRequests)
            {
                // 加载产品请求项
                productRequest.ProductRequestItems = new ObservableCollection<ProductRequestItem>(
                    _itemService.GetProductRequestItems(productRequest.Uid, cnn)
                );
                foreach (ProductRequestItem item in productRequest.ProductRequestItems)
                {
                    // Each item's product is looked up by its barcode; when no local product
                    // matches, the item keeps the product it was loaded with.
                    Product2 productTemp = _productSeriver.GetByBarcode(item.Product.Barcode, cnn);
                    if (productTemp != null)
                    {
                        item.Product = productTemp;
                    }
                }
            }
        }

        return productRequests;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                _dao.DeleteAll(conn);
                tran.Commit();
            }
            catch (Exception ex)
            {
                // tran is still null if Open or BeginTransaction threw, and then there is nothing
                // to roll back.
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Add(ProductRequestSummary productRequest)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                _dao.Insert(productRequest, conn);
                foreach (ProductRequestItem item in productRequest.ProductRequestItems)
                {
                    // Each item gets the header's Uid before it is inserted, so the item rows
                    // point to the request row written just above.
                    item.ProductRequestUid = productRequest.Uid;
                    _itemService.AddProductRequestItem(item, conn);
                }
                // The commit comes only after the header and every item succeed, so a failure on
                // any item also undoes the header insert.
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUid(String uid)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                _dao.DeleteByUid(uid, conn);
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(ProductRequestSummary productRequest)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // Save is an insert-or-update. An existing request has its row updated and its
                // items replaced as a whole: the stored items are deleted and the current list is
                // inserted, so items removed in memory also disappear from the database.
                if (_dao.Exists(productRequest.Uid, conn))
                {
                    _dao.Update(productRequest, conn);
                    _itemService.DeleteProductRequestItemByProductRequestUid(productRequest.Uid, conn);

                    foreach (ProductRequestItem productRequestItem in productRequest.ProductRequestItems)
                    {
                        productRequestItem.ProductRequestUid = productRequest.Uid;
                        _itemService.AddProductRequestItem(productRequestItem, conn);
                    }
                }
                else
                {
                    // For a new header, each item is inserted or updated by its own Uid, so an
                    // item row that already exists is modified rather than added twice.
                    _dao.Insert(productRequest, conn);
                    foreach (ProductRequestItem productRequestItem in productRequest.ProductRequestItems)
                    {
                        productRequestItem.ProductRequestUid = productRequest.Uid;
                        if (_itemService.ProductRequestItemUidIsExist(productRequestItem.Uid, conn))
                        {
                            _itemService.ModifyProductRequestItem(productRequestItem, conn);
                        }
                        else
                        {
                            _itemService.AddProductRequestItem(productRequestItem, conn);
                        }
                    }
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
}
