/*
 * Drives a dialog for recording a cash income or expense. Construction loads the shared category
 * list from the coupon service, with a placeholder first, and starts a fresh record stamped with
 * the session time and the current cashier. Submitting checks the chosen category and amount,
 * signs expenses as negative and asks for confirmation with a description of the record. On OK it
 * saves the record, optionally prints it on a background task, flags success and closes the
 * dialog. On cancel it restores the sign and leaves the dialog open.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ToastNotifications.Messages;

namespace App.Customers
{
    internal sealed class IncomeExpensesViewModel : SettingsViewModelBase
    {
        /// <summary>
        /// This list is static, so every instance shares it. Each construction clears and refills
        /// it, which also changes the list seen by any other view bound to it.
        /// </summary>
        public static ObservableCollection<ContentEntity> IncomeTypes = new ObservableCollection<ContentEntity>();

        private SaleRecordStore saleRecordStore;

        private CouponService couponService;

        private PrintService printService;

        private CashRecord incomeExpensesRecord;

        private RelayCommand closeCommand;

        private RelayCommand submitCommand;

        private bool isPrint;

        public IncomeExpensesViewModel(IDialogCoordinator instance) : base(instance)
        {
            this.isPrint = true;
            this.saleRecordStore = SaleRecordStore.Instance();
            this.couponService = CouponService.GetInstance();
            this.printService = PrintService.GetInstance();
            this.SubmitCommand = new RelayCommand(new Action(this.OnSubmit), new Func<bool>(this.CanSubmit), false);
            this.CloseCommand = new RelayCommand(new Action(this.OnClose), false);
            this.Initialize();
        }

        private void Initialize()
        {
            // The placeholder uses ID_NONE and is preselected on the record, so nothing real is
            // chosen at first. Submit rejects any Id at or below ID_NONE.
            ContentEntity incomeExpensesType = new ContentEntity
            {
                Id = EntityBase.ID_NONE,
                Content = "[选择收支类别]"
            };
            List<ContentEntity> list = this.couponService.GetAll();
            IncomeTypes.Clear();
            IncomeTypes.Add(incomeExpensesType);
            foreach (ContentEntity item in list)
            {
                IncomeTypes.Add(item);
            }
            string currentDateTime = AppSession.GetInstance().CurrentDateTime;
            // The record starts as income with pay method code 1, unlocked and not uploaded. The
            // created, updated and entry times all share one session timestamp.
            this.IncomeExpensesRecord = new CashRecord
            {
                Uid = GuidHelper.GenerateGuid(),
                Enable = EntityBase.ENABLE_ENABLED,
                CreatedDate = currentDateTime,
                UpdatedDate = currentDateTime,
                Datetime = currentDateTime,
                IncomeExpensesType = incomeExpensesType,
                IsInComeOrExpenses = true,
                PayMethodCode = 1,
                Cashier = AppContext.Cashier,
                IsLock = false,
                IsUpload = false
            };
        }

        private void Submit()
        {
            int num = 999999999;
            bool flag = this.IncomeExpensesRecord.IncomeExpensesType.Id <= EntityBase.ID_NONE;
            if (flag)
            {
                this.notifier.ShowWarning("请选择收支类型");
            }
            else
            {
                // Accepts amounts above 0 up to 999999999 inclusive. For example, 0.01 and
                // 999999999 pass, while null, 0, negatives and 1000000000 show a warning.
                bool flag2 = this.IncomeExpensesRecord.Amount == null || this.IncomeExpensesRecord.Amount <= 0m || this.IncomeExpensesRecord.Amount > num;
                if (flag2)
                {
                    this.notifier.ShowWarning("收支金额非法，支持范围：0-999999999元");
                }
                else
                {
                    // Expenses are stored as negative amounts, so 50 becomes -50 before the
                    // confirmation text is built from the record.
                    bool flag3 = !this.IncomeExpensesRecord.IsInComeOrExpenses;
                    if (flag3)
                    {
                        this.IncomeExpensesRecord.Amount = 0m - this.IncomeExpensesRecord.Amount;
                    }
                    bool flag4 = System.Windows.MessageBox.Show(new CashFlowReceiptText(this.IncomeExpensesRecord).GetDescription(), "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) != MessageBoxResult.OK;
                    if (flag4)
                    {
                        // Cancel undoes the negation so the record stays positive. Without this, a
                        // second submit of the same expense would see -50 and fail the range
                        // check.
                        bool flag5 = !this.IncomeExpensesRecord.IsInComeOrExpenses;
                        if (flag5)
                        {
                            this.IncomeExpensesRecord.Amount = 0m - this.IncomeExpensesRecord.Amount;
                        }
                    }
                    else
                    {
                        this.saleRecordStore.Save(this.IncomeExpensesRecord);
                        this.notifier.ShowSuccess("提交成功");
                        // The record is saved before printing starts, so a print failure cannot
                        // undo the save.
                        bool isPrint = this.IsPrint;
                        if (isPrint)
                        {
                            try
                            {
                                // Printing runs on a separate task so the dialog can close at
                                // once. The catch covers only starting the task; an exception
                                // thrown inside PrintRecord stays on the task.
                                new System.Threading.Tasks.Task(delegate ()
                                {
                                    this.PrintRecord();
                                }).Start();
                            }
                            catch (Exception ex)
                            {
                                this.logger.Error(ex.Message, ex);
                            }
                        }
                        // Set before Close, so it is already true when IsOpen changes.
                        this.SubmitSuccessed = true;
                        this.Close();
                    }
                }
            }
        }

        private void Close()
        {
            base.IsOpen = false;
        }

        private void OnSubmit()
        {
            this.Submit();
        }

        private bool CanSubmit()
        {
            // This gates the command only on the record's own validation. Category and amount
            // range are checked again in Submit.
            return this.IncomeExpensesRecord.IsValidated;
        }

        private void OnClose()
        {
            this.Close();
        }

        private void PrintRecord()
        {
            // Runs on the background task started by Submit and prints the same record object that
            // was just saved.
            this.printService.PrintDocument(this.IncomeExpensesRecord);
        }

        public bool IsPrint
        {
            get
            {
                return this.isPrint;
            }
            set
            {
                bool flag = this.isPrint != value;
                if (flag)
                {
                    this.isPrint = value;
                    base.RaisePropertyChanged<bool>(() => this.IsPrint);
                }
            }
        }

        public CashRecord IncomeExpensesRecord
        {
            get
            {
                return this.incomeExpensesRecord;
            }
            set
            {
                bool flag = this.incomeExpensesRecord != value;
                if (flag)
                {
                    this.incomeExpensesRecord = value;
                    base.RaisePropertyChanged<CashRecord>(() => this.IncomeExpensesRecord);
                }
            }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
            private set
            {
                this.closeCommand = value;
            }
        }

        public RelayCommand SubmitCommand
        {
            get
            {
                return this.submitCommand;
            }
            private set
            {
                this.submitCommand = value;
            }
        }
    }
}
