/*
 * Backs the weight display format settings dialog. The constructor checks the system-management
 * right, then fills the choice list with a default entry followed by the known format keys and
 * selects the stored setting. The save command runs the save on a worker task. That task writes
 * the chosen format to the settings store under a fixed key, storing the default entry as an empty
 * string, and the result is then shown in a message box.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Command;

/**
 *  商品重量显示格式设置对话框数据逻辑。
 */
internal sealed class ScaleFormatSettingsViewModel : SettingsViewModelBase {
    /// <summary>
    /// 数据库交互对象
    /// </summary>
    private StockFlowRepository3 dbHelper;

    /// <summary>
    /// 商品重量显示格式类型
    /// </summary>
    private String scaleFormat;

    /// <summary>
    /// 所有的商品重量显示格式类型
    /// </summary>
    private ObservableCollection<String> allScaleFormats = new ObservableCollection<String>();

    /// <summary>
    /// 提交数据命令
    /// </summary>
    private RelayCommand saveCommand;

    /// <summary>
    /// 构造器
    /// </summary>
    /// <param name="dialogCoordinator">模态对话框句柄，用来显示时复用</param>
    public ScaleFormatSettingsViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator){
        this.dbHelper = StockFlowRepository3.GetInstance();
        // Without the right, a warning is shown and construction stops early, which leaves
        // SaveCommand null and the format list empty.
        if (!this.HasSystemManageAuth) {
            System.Windows.MessageBox.Show(StringTable.edr(-922820715), StringTable.edr(-922829969), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            return;
        }
        this.SaveCommand = new RelayCommand(ExecuteSave);

        //init scale format
        LoadScaleFormats();
    }

    /// <summary>
    /// 重量显示格式类型
    /// </summary>
    public String ScaleFormat {
        get {
            return this.scaleFormat;
        }
        set {
            if (this.scaleFormat != value) {
                this.scaleFormat = value;
                this.RaisePropertyChanged(() => this.ScaleFormat);
            }
        }
    }

    /// <summary>
    /// 所有的商品重量显示格式类型
    /// </summary>
    public ObservableCollection<String> AllScaleFormats {
        get {
            return this.allScaleFormats;
        }
        set {
            if (this.allScaleFormats != value) {
                this.allScaleFormats = value;
                this.RaisePropertyChanged(() => this.AllScaleFormats);
            }
        }
    }

    /// <summary>
    /// 帮助描述
    /// </summary>
    public string HelpDesc {
        get {
            return StringTable.edr(-922820857); ;
        }
    }

    /// <summary>
    /// 保存数据命令
    /// </summary>
    public RelayCommand SaveCommand {
        get {
            return this.saveCommand;
        }
        private set {
            saveCommand = value;
        }
    }

    //private methods
    private void LoadScaleFormats(){
        this.AllScaleFormats.Clear();
        // The default entry always sits first; SaveScaleFormat recognises it by the same text and
        // stores an empty value in its place.
        this.AllScaleFormats.Add(StringTable.edr(-923074964)); //default

        foreach (var format in NameValuePair.DefaultKeys.ToList()) {
            this.AddScaleFormat(format);
        }

        this.RaisePropertyChanged(() => this.AllScaleFormats);

        NameValuePair dstSetting = this.dbHelper.FindByNo(StringTable.edr(-922826915));
        // A missing or blank stored value is shown as the default entry, the inverse of the
        // mapping done in SaveScaleFormat.
        if (dstSetting == null || string.IsNullOrWhiteSpace(dstSetting.Value)){
            this.ScaleFormat = StringTable.edr(-923074964);
        }else{
            this.ScaleFormat = dstSetting.Value;
        }
    }

    private async void Save(){
        String errstr = string.Empty;
        String guideTip = string.Empty;
        // The blank check and the database write run off the UI thread; their results come back
        // through the captured guideTip and errstr.
        var saveTask = new Task(() => {
            if (string.IsNullOrWhiteSpace(this.ScaleFormat)){
                guideTip = StringTable.edr(-922822338);
                return;
            }

            errstr = SaveScaleFormat();
        });
        saveTask.Start();
        await saveTask;

        // On success both strings are empty, so the box shows only its caption with an empty body;
        // otherwise it shows the hint or the error message.
        MessageBox.Show(guideTip + errstr, StringTable.edr(-922820840), MessageBoxButton.OK, MessageBoxImage.Information);
    }

    /// <summary>
    /// 提交
    /// </summary>
    /// <returns>异常描述，成功则为空</returns>
    private String SaveScaleFormat() {
        String errstr = String.Empty;
        try
        {
            String scaleFormatVal = ScaleFormat;
            // Example: choosing the default entry saves the key with an empty value, which
            // LoadScaleFormats reads back as the default entry again.
            if (scaleFormatVal == StringTable.edr(-923074964)){ //default
                scaleFormatVal = string.Empty; //现金应用默认值，它是以空来进行判断的
            }

            //保存到数据库
            NameValuePair dstSet= new NameValuePair(StringTable.edr(-922826915), scaleFormatVal);
            this.dbHelper.Save(dstSet);

            Successed = true;
        }
        catch (Exception ex) {
            Successed = false;
            logger.Error(ex);
            errstr = ex.Message;
        }

        return errstr;
    }

    private void ExecuteSave() {
        Save();
    }

    private void AddScaleFormat(String format) {
        this.AllScaleFormats.Add(format);
    }
}
