/*
 * Edits shop-level settings that StockFlowRepository3 stores as name/value strings, and mirrors
 * the start-on-power flag into the registry. The constructor loads every setting through
 * LoadSettings only when the user has system-manage rights; otherwise it shows a warning and
 * leaves all fields at their defaults. SaveCommand runs SaveSettings on a worker task through
 * SaveContext. SyncCommand runs SyncManager.SyncSecondary through ProgressContext behind a MahApps
 * progress dialog and then reloads the values. Both paths show their outcome in a message box once
 * the task ends, and both copy ShopName into AppSession so the session matches what was stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;

internal sealed partial class SettingsViewModel : SettingsViewModelBase
{
    private StockFlowRepository3 repository;
    private SyncManager syncManager;
    private string shopName;
    private string shopAddress;
    private string shopTel;
    private bool isRevolvingFund;
    private bool isMergeGoods;
    private bool isDisplayNewGoodsInHome;
    private bool isGuiderRemind;
    private bool isRepeatRemindForUnprocessedOrder;
    private bool isClientBrowser;
    private bool isStartOnPower;
    private RelayCommand saveCommand;
    private RelayCommand syncCommand;

    public SettingsViewModel(IDialogCoordinator coordinator)
        : base(coordinator)
    {
        repository = StockFlowRepository3.GetInstance();
        syncManager = SyncManager.GetInstance();
        // CanSave gates the save command, so it is unavailable while validation fails or the user
        // lacks system-manage rights; SyncCommand has no such guard.
        SaveCommand = new RelayCommand(ExecuteSave, CanSave, false);
        SyncCommand = new RelayCommand(ExecuteSync, false);
        // Without rights the return skips LoadSettings, so the text properties stay null and every
        // flag stays false.
        if (!HasSystemManageAuth)
        {
            MessageBox.Show(StringTable.Get(-922820715), StringTable.Get(-922829969), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return;
        }
        LoadSettings();
    }

    /// <summary>
    /// The attributes declare the validation rules, required and at most 50 characters, with the
    /// error text for each.
    /// </summary>
    [StringLength(50, ErrorMessage = "[门店名称]最大允许50个字符！")]
    [Required(ErrorMessage = "[门店名称]不能为空！")]
    public string ShopName
    {
        get
        {
            return shopName;
        }
        set
        {
            // Setters raise PropertyChanged only when the value actually changes, so reloading
            // identical values sends no notification.
            if (shopName != value)
            {
                shopName = value;
                RaisePropertyChanged(() => ShopName);
            }
        }
    }

    [Required(ErrorMessage = "[门店地址]不能为空！")]
    [StringLength(50, ErrorMessage = "[门店地址]最大允许50个字符！")]
    public string ShopAddress
    {
        get
        {
            return shopAddress;
        }
        set
        {
            if (shopAddress != value)
            {
                shopAddress = value;
                RaisePropertyChanged(() => ShopAddress);
            }
        }
    }

    /// <summary>
    /// The phone number allows at most 20 characters, against 50 for the name and address.
    /// </summary>
    [Required(ErrorMessage = "[客服电话]不能为空！")]
    [StringLength(20, ErrorMessage = "[客服电话]最大允许20个字符！")]
    public string ShopTel
    {
        get
        {
            return shopTel;
        }
        set
        {
            if (shopTel != value)
            {
                shopTel = value;
                RaisePropertyChanged(() => ShopTel);
            }
        }
    }

    public bool IsRevolvingFund
    {
        get
        {
            return isRevolvingFund;
        }
        set
        {
            if (isRevolvingFund != value)
            {
                isRevolvingFund = value;
                RaisePropertyChanged(() => IsRevolvingFund);
            }
        }
    }

    public bool IsMergeGoods
    {
        get
        {
            return isMergeGoods;
        }
        set
        {
            if (isMergeGoods != value)
            {
                isMergeGoods = value;
                RaisePropertyChanged(() => IsMergeGoods);
            }
        }
    }

    public bool IsDisplayNewGoodsInHome
    {
        get
        {
            return isDisplayNewGoodsInHome;
        }
        set
        {
            if (isDisplayNewGoodsInHome != value)
            {
                isDisplayNewGoodsInHome = value;
                RaisePropertyChanged(() => IsDisplayNewGoodsInHome);
            }
        }
    }

    public bool IsGuiderRemind
    {
        get
        {
            return isGuiderRemind;
        }
        set
        {
            if (isGuiderRemind != value)
            {
                isGuiderRemind = value;
                RaisePropertyChanged(() => IsGuiderRemind);
            }
        }
    }

    public bool IsRepeatRemindForUnprocessedOrder
    {
        get
        {
            return isRepeatRemindForUnprocessedOrder;
        }
        set
        {
            if (isRepeatRemindForUnprocessedOrder != value)
            {
                isRepeatRemindForUnprocessedOrder = value;
                RaisePropertyChanged(() => IsRepeatRemindForUnprocessedOrder);
            }
        }
    }

    public bool IsClientBrowser
    {
        get
        {
            return isClientBrowser;
        }
        set
        {
            if (isClientBrowser != value)
            {
                isClientBrowser = value;
                RaisePropertyChanged(() => IsClientBrowser);
            }
        }
    }

    public bool IsStartOnPower
    {
        get
        {
            return isStartOnPower;
        }
        set
        {
            if (isStartOnPower != value)
            {
                isStartOnPower = value;
                RaisePropertyChanged(() => IsStartOnPower);
            }
        }
    }

    public RelayCommand SaveCommand
    {
        get
        {
            return saveCommand;
        }
        private set
        {
            saveCommand = value;
        }
    }

    public RelayCommand SyncCommand
    {
        get
        {
            return syncCommand;
        }
        private set
        {
            syncCommand = value;
        }
    }

    private void LoadSettings()
    {
        // Each setting is read by its key string, and SaveSettings writes the same keys, so a key
        // changed here must be changed there too.
        ShopName = repository.FindByNo(StringTable.Get(-923174899)).Value;
        ShopAddress = repository.FindByNo(StringTable.Get(-922843474)).Value;
        ShopTel = repository.FindByNo(StringTable.Get(-922843571)).Value;
        // A flag reads true only when its stored string equals StringTable.Get(-923104442); any
        // other stored value, including the one SaveSettings writes for false, gives false.
        IsRevolvingFund = repository.FindByNo(StringTable.Get(-922821914)).Value == StringTable.Get(-923104442);
        IsMergeGoods = repository.FindByNo(StringTable.Get(-922826951)).Value == StringTable.Get(-923104442);
        IsDisplayNewGoodsInHome = repository.FindByNo(StringTable.Get(-922821992)).Value == StringTable.Get(-923104442);
        IsGuiderRemind = repository.FindByNo(StringTable.Get(-922821958)).Value == StringTable.Get(-923104442);
        IsRepeatRemindForUnprocessedOrder = repository.FindByNo(StringTable.Get(-922821969)).Value == StringTable.Get(-923104442);
        IsClientBrowser = repository.FindByNo(StringTable.Get(-922822025)).Value == StringTable.Get(-923104442);
        IsStartOnPower = repository.FindByNo(StringTable.Get(-922822039)).Value == StringTable.Get(-923104442);
    }

    private async void Save()
    {
        // The context carries the owner into the worker task and the two result strings back out
        // of it.
        var context = new SaveContext();
        context.owner = this;
        context.summary = string.Empty;
        context.detail = string.Empty;
        // SaveSettings runs on a thread-pool task so the UI thread stays free; the await resumes
        // on the calling context, so the message box appears only after the save has finished.
        var task = new Task(context.Run);
        task.Start();
        await task;
        // On success detail is empty and only the summary shows; on failure the summary is
        // followed by the exception message.
        MessageBox.Show(context.summary + context.detail, StringTable.Get(-922822356), MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }

    private string SaveSettings()
    {
        var message = string.Empty;
        try
        {
            // Ten pairs, one per property, use the keys LoadSettings reads; a true flag is written
            // as StringTable.Get(-923104442) and a false one as StringTable.Get(-923101962).
            List<NameValuePair> list = new List<NameValuePair>();
            list.Add(new NameValuePair(StringTable.Get(-923174899), ShopName));
            list.Add(new NameValuePair(StringTable.Get(-922843474), ShopAddress));
            list.Add(new NameValuePair(StringTable.Get(-922843571), ShopTel));
            list.Add(new NameValuePair(StringTable.Get(-922821914), IsRevolvingFund ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            list.Add(new NameValuePair(StringTable.Get(-922826951), IsMergeGoods ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            list.Add(new NameValuePair(StringTable.Get(-922821992), IsDisplayNewGoodsInHome ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            list.Add(new NameValuePair(StringTable.Get(-922821958), IsGuiderRemind ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            list.Add(new NameValuePair(StringTable.Get(-922821969), IsRepeatRemindForUnprocessedOrder ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            list.Add(new NameValuePair(StringTable.Get(-922822025), IsClientBrowser ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            list.Add(new NameValuePair(StringTable.Get(-922822039), IsStartOnPower ? StringTable.Get(-923104442) : StringTable.Get(-923101962)));
            repository.UpdateAll(list);
            // The session name is updated only after UpdateAll returns without throwing.
            AppSession.GetInstance().ShopName = ShopName;
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // MainModule.FileName is already a full path, so Path.Combine returns it unchanged and
            // baseDirectory does not affect the value written.
            var fileName = Process.GetCurrentProcess().MainModule.FileName;
            var name = Assembly.GetExecutingAssembly().GetName().Name;
            // The registry value, named after the executing assembly, is set when IsStartOnPower
            // is true and deleted otherwise.
            RegistryHelper.SetOrDeleteRegistryValue(IsStartOnPower, name, Path.Combine(baseDirectory, fileName));
            // SaveContext.Run reads Successed right after this method returns, so it is set on
            // both the success and the failure path.
            Successed = true;
        }
        catch (Exception e)
        {
            // A failure at any step, including one after UpdateAll has already written, is logged
            // and reported as a failed save carrying the exception message.
            Successed = false;
            logger.Error(e);
            message = e.Message;
        }
        return message;
    }

    private async void Sync()
    {
        var context = new ProgressContext();
        context.owner = this;
        context.title = StringTable.Get(-922821921);
        context.message = string.Empty;
        // The dialog uses the inverted colours and no animation; it opens before the task starts
        // and closes only after the task ends.
        var settings = new MetroDialogSettings
        {
            ColorScheme = MetroDialogColorScheme.Inverted,
            AnimateShow = false,
            AnimateHide = false
        };
        // The false argument makes the dialog non-cancelable, and SetIndeterminate shows activity
        // without a percentage because the sync reports no progress.
        ProgressDialogController controller = await dialogCoordinator.ShowProgressAsync(this, context.title, context.message, false, settings);
        controller.SetIndeterminate();
        var task = new Task(context.Run);
        task.Start();
        await task;
        await controller.CloseAsync();
        // The title also prefixes the result box: on success message is empty and only the title
        // appears, on failure the exception message follows it.
        MessageBox.Show(context.title + context.message, StringTable.Get(-922822356), MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }

    private string SyncSettings()
    {
        var str = string.Empty;
        try
        {
            syncManager.SyncSecondary();
            // After the sync, LoadSettings rereads every key on the worker task so the properties
            // show the synchronized values; unlike SaveSettings, this path leaves Successed
            // untouched.
            LoadSettings();
            AppSession.GetInstance().ShopName = ShopName;
        }
        catch (Exception e)
        {
            logger.Error(e);
            str = e.Message;
        }
        return str;
    }

    private void ExecuteSave()
    {
        Save();
    }

    private bool CanSave()
    {
        // Both conditions are read again whenever the command re-queries, so losing validity
        // disables saving at once.
        return IsValidated && HasSystemManageAuth;
    }

    private void ExecuteSync()
    {
        Sync();
    }

    private sealed partial class SaveContext
    {
        /// <summary>
        /// detail receives the error text returned by SaveSettings and stays empty on success.
        /// </summary>
        public string detail;
        public SettingsViewModel owner;
        public string summary;

        public SaveContext()
        {
        }

        /// <summary>
        /// 保存设置: summary tells whether the settings were saved, detail carries the error.
        /// </summary>
        public void Run()
        {
            // detail must be assigned first, because SaveSettings sets owner.Successed, which the
            // next line reads to choose the summary.
            detail = owner.SaveSettings();
            summary = owner.Successed ? "设置已保存。" : "设置保存失败：";
        }
    }

    private sealed partial class ProgressContext
    {
        /// <summary>
        /// message is filled by Run; title is set by Sync before the dialog opens and is read again
        /// for the result box.
        /// </summary>
        public string message;
        public SettingsViewModel owner;
        public string title;

        public ProgressContext()
        {
        }

        /// <summary>
        /// 同步设置: message is empty when the sync succeeded, else the error.
        /// </summary>
        public void Run()
        {
            message = owner.SyncSettings();
        }
    }
}
