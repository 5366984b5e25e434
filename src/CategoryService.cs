using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 商品分类服务：每次调用打开并释放自己的连接，读取经过 CategoryRepository。
/// </summary>
internal sealed class CategoryService : ServiceBase
{
    private CategoryRepository repository;
    private static CategoryService instance;

    private CategoryService()
    {
        repository = CategoryRepository.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CategoryService GetInstance()
    {
        if (instance == null)
        {
            instance = new CategoryService();
        }
        return instance;
    }

    /// <summary>
    /// 全部启用的分类
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Category> GetAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return repository.GetEnabledCategories(conn);
        }
    }
}
