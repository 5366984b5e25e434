/*
 * Loads the hot-key settings from RecordService into an observable list for editing and watches
 * each item's Value. A changed value is either saved at once or reverted when the new key is
 * already in use. The constructor must attach the collection handler before filling the list,
 * because that handler subscribes each item's PropertyChanged, and items added earlier would never
 * be checked or saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;
using App.Customers;

internal sealed class HotKeyViewModel : SettingsViewModelBase
{
    private RecordService systemSettings;
    private bool isReadOnly = true;
    private ObservableCollection<OptionItem> pendingHotKeys = new ObservableCollection<OptionItem>();

    #region 构造函数

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="dialogCoordinator"></param>
    /// <param name="isReadOnly"></param>
    public HotKeyViewModel(IDialogCoordinator dialogCoordinator, bool isReadOnly = true)
        : base(dialogCoordinator)
    {
        IsReadOnly = isReadOnly;
        CloseCommand = new RelayCommand(() => CloseCommandExecute());
        this.systemSettings = RecordService.GetInstance();
        var copiedHotKeys = new List<OptionItem>(this.systemSettings.GetAll());
        this.HotKeys.Clear();
        this.HotKeys.CollectionChanged += HotKeys_CollectionChanged;
        foreach (var copiedHotKey in copiedHotKeys)
        {
            this.HotKeys.Add(copiedHotKey);
        }
    }
    #endregion

    #region 属性

    /// <summary>
    ///     设置只读只写
    /// </summary>
    public bool IsReadOnly
    {
        get { return isReadOnly; }
        set
        {
            if (this.isReadOnly != value)
            {
                this.isReadOnly = value;
                RaisePropertyChanged(() => IsReadOnly);
            }
        }
    }

    /// <summary>
    /// 按键枚举
    /// </summary>
    public ObservableCollection<string> Keys
    {
        get
        {
            // A new collection is built from OptionItem.Options on every read, so each binding
            // gets a fresh list.
            return new ObservableCollection<string>(OptionItem.Options);
        }
    }

    /// <summary>
    /// 系统热键设置
    /// </summary>
    public ObservableCollection<OptionItem> HotKeys
    {
        get
        {
            return pendingHotKeys;
        }
        set
        {
            if (this.pendingHotKeys != value)
            {
                pendingHotKeys = value;
                RaisePropertyChanged(() => HotKeys);
            }
        }
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    public RelayCommand CloseCommand { get; private set; }
    #endregion

    /// <summary>
    /// Keeps item subscriptions in step with the collection: removed items are unhooked so they
    /// stop saving, and added items are hooked. Each item must implement INotifyPropertyChanged, or
    /// the cast throws.
    /// </summary>
    void HotKeys_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        //删除事件
        if (e.OldItems != null)
        {
            foreach (object item in e.OldItems)
            {
                ((INotifyPropertyChanged)item).PropertyChanged -= item_PropertyChanged;
            }
        }

        //添加事件
        if (e.NewItems != null)
        {
            foreach (object item in e.NewItems)
            {
                ((INotifyPropertyChanged)item).PropertyChanged += item_PropertyChanged;
            }
        }
    }

    void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var hotkeySetting = sender as OptionItem;
        // Only Value changes are checked and saved; other property changes are ignored.
        if (e.PropertyName == "Value")
        {
            bool isScanerTrigger = hotkeySetting.Name.Contains("扫码枪");
            bool isKeyboard = hotkeySetting.Name.Contains("小键盘");
            OptionItem finded = null;
            if (isScanerTrigger)
            {
                // Items whose Name contains 扫码枪 are compared only with other such items, so a
                // scanner key may equal an ordinary hot key without conflict.
                finded = HotKeys.FirstOrDefault(item => item.Name.Contains("扫码枪") && hotkeySetting != item && item.Value == hotkeySetting.Value);
            }
            else if (isKeyboard)
            {
                finded = HotKeys.FirstOrDefault(item => item.Name.Contains("小键盘") && hotkeySetting != item && item.Value == hotkeySetting.Value);
            }
            else
            {
                // An ordinary item is compared with every other item, scanner and keypad ones
                // included. The check is therefore one-sided: giving an ordinary item a scanner's
                // key is refused, but the reverse is allowed.
                finded = HotKeys.FirstOrDefault(item => hotkeySetting != item && item.Value == hotkeySetting.Value);
            }

            // An empty Value is saved without a conflict check, so several items can be cleared at
            // the same time.
            if (finded == null || string.IsNullOrEmpty(hotkeySetting.Value))
            {
                systemSettings.Save(hotkeySetting);
                return;
            }

            // Before the message is shown, the value is reverted to the one last saved under this
            // name, so the conflicting key is never stored.
            hotkeySetting.Value = this.systemSettings.FindByName(hotkeySetting.Name).Value;
            MessageBox.Show(string.Format("快捷键: {0} 已与“{1}”冲突，请设置未被使用的键", finded.Value, finded.Name),
            "快捷键设置", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void CloseCommandExecute()
    {
        // IsOpen comes from the base class; setting it to false is all that closing does here.
        IsOpen = false;
    }
}
