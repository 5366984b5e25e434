using System.Linq.Expressions;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using App.Customers;

/// <summary>
/// StockFlowEditorViewModel命令事件
/// </summary>
sealed partial class StockFlowEditorViewModel
{     
    /// <summary>
    /// 扫描条码命令事件
    /// </summary>
    private void ScanBarcodeCommandEvent()
    {
        ScanBarcode();
    }

	/// <summary>
	/// 关闭进货单命令事件
	/// </summary>
	private void CloseCommandEvent()
    {
        Close();
    }

	/// <summary>
	/// 清空命令事件
	/// </summary>
	private void ClearCommandEvent()
    {
        Clear();
    }
	/// <summary>
	/// 清空命令 是否启用 事件
	/// </summary>
	/// <returns></returns>
	private bool ClearCommandEnabledEvent()
    {
        // Clear and Next are only offered once the slip has at least one row.
        return StockFlow.StockFlowItems.Count > 0;
    }

	/// <summary>
	/// 删除命令事件
	/// </summary>
	private void DeleteItemCommandEvent()
    {
        ResetPurchaser();
    }
	/// <summary>
	/// 删除命令是否启用事件
	/// </summary>
	/// <returns></returns>
	private bool DeleteItemCommandEnabledEvent()
    {
        return SelectedItem != null;
    }

	/// <summary>
	/// 下一步命令事件
	/// </summary>
	private void NextCommandEvent()
    {
        ShowSupplierAndFromRemarks();
    }

	/// <summary>
	/// 下一步是否启用命令事件
	/// </summary>
	/// <returns></returns>
	private bool NextCommandEnabledEvent()
    {
        return StockFlow.StockFlowItems.Count > 0;
    }

	/// <summary>
	/// 帮助命令事件
	/// </summary>
	private void HelpUserGuideCommandEvent()
    {
        ShowHelpMsg();
    }

    /// <summary>
    /// 条目加入后刷新销售单位
    /// </summary>
    /// <param name="item">出库单条目</param>
    private void RefreshItemUnits(StockFlowItem item)
    {
        UpdateItemPurchaserStock(item);
    }
}
