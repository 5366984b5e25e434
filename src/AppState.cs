using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 系统设置服务: the store's option rows of SettingRepository, each an integer data type with a
/// text value. Each call opens and closes its own connection; calls are serialized on the single
/// instance.
/// </summary>
internal sealed class AppState : ServiceBase
{
    /// <summary>
    /// 打印选项
    /// </summary>
    private const int DATA_TYPE_PRINT_OPTION = 102;

    /// <summary>
    /// 金额小数位数. The server's number for this option is not named anywhere in the code; this
    /// row is this program's choice.
    /// </summary>
    private const int DATA_TYPE_PRECISION = 105;

    private SettingRepository settingRepository;

    private static AppState instance;

    private AppState()
    {
        settingRepository = SettingRepository.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static AppState GetInstance()
    {
        if (instance == null)
        {
            instance = new AppState();
        }
        return instance;
    }

    /// <summary>
    /// 根据数据类型查询设置; null when the store has no such option.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry GetEntityByDataType(int dataType)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return settingRepository.GetByName(dataType, conn);
        }
    }

    /// <summary>
    /// 打印选项; 0 when the option is missing or not a number.
    /// </summary>
    public int GetPrintOption()
    {
        return GetNumber(DATA_TYPE_PRINT_OPTION, 0);
    }

    /// <summary>
    /// 金额小数位数; 2 when the option is missing or not a number.
    /// </summary>
    public int GetPrecision()
    {
        return GetNumber(DATA_TYPE_PRECISION, 2);
    }

    private int GetNumber(int dataType, int defaultValue)
    {
        CodeEntry entry = GetEntityByDataType(dataType);
        int value;
        return entry != null && int.TryParse(entry.Value, out value) ? value : defaultValue;
    }

    /// <summary>
    /// Saves the options sent by the server: a known id is updated, a new one inserted. A failing
    /// row is logged and skipped, and false reports that at least one failed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CodeEntry> entries)
    {
        bool result = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            foreach (CodeEntry entry in entries)
            {
                try
                {
                    if (settingRepository.ExistsById(entry.Id, conn))
                    {
                        settingRepository.Update(entry, conn);
                    }
                    else
                    {
                        settingRepository.Insert(entry, conn);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.Error(ex);
                }
            }
        }
        return result;
    }
}
