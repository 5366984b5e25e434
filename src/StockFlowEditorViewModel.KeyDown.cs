/*
 * Maps keyboard shortcuts in the outbound stock-flow editor to selection moves, quantity changes
 * and the view model's commands. F1, Ctrl+D, Ctrl+Z and Space run HelpCommand, DeleteItemCommand,
 * ClearCommand and NextCommand; Up and Down move SelectedItem through StockFlowItems, and Left and
 * Right change the selected item's Quantity.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using MahApps.Metro.Controls.Dialogs;
using App.Customers;

/// <summary>
/// 出库单 单据
/// </summary>
sealed partial class StockFlowEditorViewModel : SettingsViewModelBase
{

    /// <summary>
    /// 按下键盘
    /// </summary>
    /// <param name="sender">事件发送者</param>
    /// <param name="e">事件参数</param>
    public void OnKeyDown(object sender, KeyEventArgs e)
    {
        if(e.Key == Key.F1)
        {
            HelpCommand.Execute(null);
            e.Handled = true;
        }else if(e.Key == Key.Up)
        {
            //向上按键选择项变更
            int index = StockFlow.StockFlowItems.IndexOf(SelectedItem);
            // IndexOf gives -1 when nothing is selected, so Up does nothing then, just as it does
            // on the first row.
            if (index > 0)
            {
                SelectedItem = StockFlow.StockFlowItems[index - 1];
            }
        }
        else if (e.Key == Key.Down)
        {
            //向下按键选择项变更
            int index = StockFlow.StockFlowItems.IndexOf(SelectedItem);
            // With no selection index is -1, so Down selects the first row; on an empty list Count
            // - 1 is -1 and the test fails. Up and Down leave Handled false, so the key still
            // reaches other handlers.
            if (index < StockFlow.StockFlowItems.Count - 1)
            {
                SelectedItem = StockFlow.StockFlowItems[index + 1];
            }
        }
        else if ((e.Key == Key.Left))
        {
            //选择项数量减少
            if (null != SelectedItem && SelectedItem.Quantity > 1)
            {
                // Left never takes Quantity below 1: 2 becomes 1 and 1 stays 1.
                SelectedItem.Quantity -= 1;
            }
            e.Handled = true;
        }
        else if (e.Key == Key.Right)
        {
            //选择项数量增加
            if (null != SelectedItem)
            {
                SelectedItem.Quantity += 1;
            }
            e.Handled = true;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D)
        {
            //删除
            DeleteItemCommand.Execute(null);
            // The modifier test is an exact match, so Ctrl+D fires this branch but Ctrl+Shift+D
            // does not.
            e.Handled = true;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
        {
          //清空
            ClearCommand.Execute(null);
            e.Handled = true;
        }
        else if (e.Key == Key.Space)
        {
           //保存
            NextCommand.Execute(null);
            // Space moves on to the store-selection step and is marked handled so it goes no
            // further.
            e.Handled = true;
        }
    }
}
