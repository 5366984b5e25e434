/*
 * Reads and writes product unit conversions in SQLite through a singleton that wraps
 * ProductRepository and fills unit names from TagStore. Each method that touches the database
 * opens its own connection with DatabaseSetup.OpenConnection(false) and then Open. All public
 * instance methods are synchronized on the instance, so calls run one at a time; FindProduct
 * re-enters the same lock through LoadProductsWithUnitNames without blocking because the monitor
 * is reentrant. SaveProduct, the id delete and ClearProducts each run in a transaction and wrap
 * failures in DataAccessException, while the conversion-list overload logs per-item failures and
 * reports them through its bool result.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed partial class ProductService2 : ServiceBase
{
    private ProductRepository productRepository;
    private TagStore tagStore;
    private static ProductService2 singleton;

    private ProductService2()
    {
        productRepository = ProductRepository.GetInstance();
        tagStore = TagStore.GetInstance();
    }

    /// <summary>
    /// Locks on the type, so concurrent first calls create one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductService2 GetInstance()
    {
        if (singleton == null)
        {
            singleton = new ProductService2();
        }
        return singleton;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnitConversion LoadProduct(long id)
    {
        ProductUnitConversion conversion = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            conversion = productRepository.Load(id, conn);
        }
        return conversion;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnitConversion FindProduct(long productId)
    {
        ProductUnitConversion conversion = null;
        // If neither a request unit nor a base unit exists, or the product has no conversions, a
        // placeholder with Id ID_NONE and a string-table name is returned, so the result is never
        // null.
        List<ProductUnitConversion> conversions = LoadProductsWithUnitNames(productId);
        if (conversions != null && conversions.Count > 0)
        {
            conversion = conversions.FirstOrDefault(IsFirstMatch);
            if (conversion == null)
            {
                conversion = conversions.FirstOrDefault(IsFallbackMatch);
            }
        }
        if (conversion == null)
        {
            conversion = new ProductUnitConversion
            {
                Id = EntityBase.ID_NONE,
                ProductUnitName = StringTable.Get(-923074964)
            };
        }
        return conversion;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductUnitConversion> LoadProductsWithUnitNames(long productId)
    {
        List<ProductUnitConversion> conversions = new List<ProductUnitConversion>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The repository's list replaces the empty one created above, and the loop fills
            // ProductUnitName on those same objects using the open connection.
            conversions = productRepository.LoadByProductId(productId, conn);
            ProductUnit unit;
            foreach (ProductUnitConversion conversion in conversions)
            {
                // A conversion whose unit cannot be found keeps its name unset; the loop goes on
                // with the later conversions.
                unit = tagStore.FindById(conversion.ProductUnitId, conn);
                if (unit == null)
                {
                    continue;
                }
                conversion.ProductUnitName = unit.Name;
            }
        }
        return conversions;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ProductExists(long id)
    {
        bool exists = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exists = productRepository.Exists(id, conn);
        }
        return exists;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveProduct(ProductUnitConversion conversion)
    {
        // Null conversions and ids at or below ID_NONE are skipped silently, so a placeholder from
        // FindProduct is never stored.
        if (conversion == null || conversion.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Upsert by id: an existing row is updated, otherwise one is inserted, both inside
                // one transaction.
                if (productRepository.Exists(conversion.Id, conn))
                {
                    productRepository.Update(conversion, conn);
                }
                else
                {
                    productRepository.Insert(conversion, conn);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Open is inside the try, so a failed Open leaves transaction null; this check
                // avoids dereferencing it, and the error is still wrapped.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool RemoveProducts(List<ProductUnitConversion> conversions)
    {
        bool success = true;
        // Null or empty input counts as success.
        if (conversions == null || conversions.Count == 0)
        {
            return success;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Upserts each conversion as SaveProduct does, but with no transaction and no id
            // check. A failing item is logged and turns the result false, and the loop continues,
            // so the other items' writes stay in place.
            foreach (ProductUnitConversion conversion in conversions)
            {
                try
                {
                    if (productRepository.Exists(conversion.Id, conn))
                    {
                        productRepository.Update(conversion, conn);
                    }
                    else
                    {
                        productRepository.Insert(conversion, conn);
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Error(ex);
                }
            }
        }
        return success;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveProducts(List<long> ids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // All ids are deleted in one transaction, so a failure rolls back every deletion
                // in the batch.
                productRepository.Delete(ids, conn);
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

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearProducts()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Removes every row through the repository inside a transaction; a failure is
                // rolled back, logged and rethrown wrapped.
                productRepository.DeleteAll(conn);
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

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveProducts(List<ProductUnitConversion> conversions)
    {
        // Overload resolution picks the List<ProductUnitConversion> overload, so this runs the
        // per-item upsert and returns its bool result.
        return RemoveProducts(conversions);
    }

    /// <summary>
    /// 要货单位优先
    /// </summary>
    private static bool IsFirstMatch(ProductUnitConversion conversion)
    {
        return conversion.IsRequest;
    }

    /// <summary>
    /// 其次是基本单位
    /// </summary>
    private static bool IsFallbackMatch(ProductUnitConversion conversion)
    {
        return conversion.IsBase;
    }
}
