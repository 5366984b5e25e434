using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;
using Dortetia.Pos.App.Sdk.Response.RechargeLog;

namespace App.Customers
{
    /// <summary>
    /// 会员充值: the cashier types the amount and picks the payment method; the recharge-gift rule of
    /// the customer's category sets the gift money and points. The log is sent to the server and,
    /// once accepted, kept locally for the handover.
    /// </summary>
    internal sealed class CustomerRechargeViewModel : SettingsViewModelBase
    {
        private RechargeLogService2 rechargeLogService;

        public CustomerRechargeViewModel(IDialogCoordinator dialogCoordinator, Customer2 customer) : base(dialogCoordinator)
        {
            rechargeLogService = RechargeLogService2.GetInstance();
            Customer = customer;
            PayMethods = new ObservableCollection<PaymentType>(PromotionService2.GetInstance().GetAll().Where(m => m.UseForRecharge));
            RechargeLog = new RechargeViewModel
            {
                Uid = GuidHelper.GenerateGuid(),
                Datetime = AppContext.CurrentDateTime,
                Cashier = AppContext.Cashier,
                Guider = Guide.GetNone(),
                Customer = customer,
                PayMethod = PayMethods.FirstOrDefault(),
                Status = 1
            };
            RechargeLog.PropertyChanged += OnRechargeLogChanged;
            long categoryId = customer.CustomerCategory == null ? EntityBase.ID_NONE : customer.CustomerCategory.Id;
            RechargeRules = ItemService2.GetInstance().GetItemsWithAttachments(categoryId);
            SubmitCommand = new RelayCommand(Submit, () => RechargeLog.RechargeMoney > 0m && RechargeLog.PayMethod != null);
            CloseCommand = new RelayCommand(() => IsOpen = false);
        }

        public Customer2 Customer { get; private set; }

        public RechargeViewModel RechargeLog { get; private set; }

        public ObservableCollection<PaymentType> PayMethods { get; private set; }

        /// <summary>
        /// The recharge-gift rules of the customer's category, each with its gifts.
        /// </summary>
        public List<ChargeRuleRecord> RechargeRules { get; private set; }

        public RelayCommand SubmitCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        /// <summary>
        /// A new amount picks the rule again; without one the gift is nothing.
        /// </summary>
        private void OnRechargeLogChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "RechargeMoney")
            {
                return;
            }
            ChargeRuleRecord rule = ChargeRuleRecord.FindFor(RechargeRules, RechargeLog.RechargeMoney ?? 0m, DateTime.Now);
            List<RechargeRule> gifts = rule == null ? new List<RechargeRule>() : rule.Gifts;
            RechargeLog.RechargeRuleId = rule == null ? EntityBase.ID_NONE : rule.Id;
            RechargeLog.GiftMoney = gifts.Sum(g => g.GiftAmount);
            RechargeLog.GiftPoint = gifts.Sum(g => g.GiftPoint);
        }

        private async void Submit()
        {
            string message = string.Empty;
            ProgressDialogController controller = await dialogCoordinator.ShowProgressAsync(this, "会员充值", message, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
            controller.SetIndeterminate();
            await Task.Run(() => message = SubmitRecharge());
            await controller.CloseAsync();
            if (SubmitSuccessed)
            {
                notifier.ShowSuccess("充值成功");
                Successed = true;
                IsOpen = false;
            }
            else
            {
                notifier.ShowError("充值失败:" + message);
            }
        }

        /// <summary>
        /// Runs on a worker thread. The log is kept locally only after the server took it.
        /// </summary>
        private string SubmitRecharge()
        {
            RechargeLogAddResponse response = null;
            try
            {
                response = rechargeLogService.AddRechargeLog(RechargeLog);
                if (response.Successed)
                {
                    OrderRepository.Instance().Save(RechargeLog);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                response = new RechargeLogAddResponse(false, ex.Message);
            }
            finally
            {
                SubmitSuccessed = response.Successed;
            }
            return response.Msg;
        }
    }
}
