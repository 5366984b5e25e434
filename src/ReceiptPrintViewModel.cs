/*
 * Builds the text of a sale receipt from a stored template. GetDescription picks the template by
 * the configured printer type and falls back to GetDisplayName's cached default. It adds a prefix
 * for odd sale modes and then replaces ${...} placeholders with setting, ticket, cashier,
 * customer, payment and total values. A <line-item> block is expanded once per ticket item through
 * TicketItemTemplate, which fills [[...]] fields at fixed column widths, and a coupon section is
 * appended last. PrinterType is shared state: GetDescription reloads it from settings, and
 * GetDisplayName reads it only while its cache is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using App.Customers;

internal sealed class ReceiptPrintViewModel : LocalizedTextBase
{
    StockFlowRepository3 settingRepository;
    ProductRepository3 productRepository;
    AppState appState;
    ItemRepository itemRepository;
    string defaultTemplate;
    /// <summary>
    /// Starts as the same string-table entry the code compares against, so before GetDescription
    /// loads the setting, GetDisplayName takes its first branch.
    /// </summary>
    string PrinterType = StringTable.Get(-923174908);

    public ReceiptPrintViewModel(SaleTicket ticket)
    {
        Ticket = ticket;
        settingRepository = StockFlowRepository3.GetInstance();
        productRepository = ProductRepository3.GetInstance();
        appState = AppState.GetInstance();
        itemRepository = ItemRepository.GetInstance();
    }

    public SaleTicket Ticket { get; set; }

    public override string GetDisplayName()
    {
        // The cache is filled on first use, and a later PrinterType change does not replace a
        // template already cached; only a blank or whitespace entry is looked up again on each
        // call.
        if (string.IsNullOrWhiteSpace(defaultTemplate))
        {
            if (PrinterType == StringTable.Get(-923174908))
            {
                defaultTemplate = StringTable.Get(-923173891);
            }
            else
            {
                defaultTemplate = StringTable.Get(-922844093);
            }
        }
        return defaultTemplate;
    }

    public override string GetDescription()
    {
        if (Ticket == null) return string.Empty;

        // The template comes from item 121, or from item 120 when the printer type loaded from
        // settings equals the compared string-table entry; the type is kept in the field so
        // GetDisplayName and TicketItemTemplate see the same value.
        string text = itemRepository.FindById(121).Value;
        PrinterType = settingRepository.FindByNo(CategorySetting.PrinterType).Value;
        if (PrinterType == StringTable.Get(-923174908))
        {
            text = itemRepository.FindById(120).Value;
        }
        // A blank stored template falls back to GetDisplayName's cached default.
        if (string.IsNullOrWhiteSpace(text))
        {
            text = GetDisplayName();
        }
        // Odd sale modes get an extra prefix and every receipt gets the same suffix; both are
        // added before substitution, so placeholders inside them would be filled too.
        if (Ticket.SaleMode % 2 > 0)
        {
            text = StringTable.Get(-922843441) + text;
        }
        text += StringTable.Get(-922843418);

        // Each placeholder includes its closing brace, so replacing ${AdBottom} leaves
        // ${AdBottom1} untouched, and ${Customer} likewise leaves ${CustomerNumber} alone.
        text = text.Replace("${AdTop}", settingRepository.FindByNo(CategorySetting.LayOut_AdTop).Value);
        text = text.Replace("${AdBottom}", settingRepository.FindByNo(CategorySetting.LayOut_AdBottom).Value);
        text = text.Replace("${AdBottom1}", settingRepository.FindByNo(CategorySetting.LayOut_AdBottom1).Value);

        text = text.Replace("${Sn}", Ticket.Sn);
        text = text.Replace("${Datetime}", Ticket.Datetime);
        text = text.Replace("${CashierNumber}", Ticket.Cashier.JobNumber);
        text = text.Replace("${CashierName}", Ticket.Cashier.Name);
        // A guider whose Id is at or below ID_NONE counts as absent and prints as empty text.
        text = text.Replace("${GuiderName}", (Ticket.Guider != null && Ticket.Guider.Id > EntityBase.ID_NONE) ? Ticket.Guider.Name : string.Empty);

        var customer = Ticket.Customer;
        // With no customer, or one whose Id is at or below ID_NONE, every customer placeholder is
        // removed instead of being left in the text.
        if (customer == null || customer.Id <= EntityBase.ID_NONE)
        {
            text = text.Replace("${Customer}", string.Empty);
            text = text.Replace("${CustomerNumber}", string.Empty);
            text = text.Replace("${CustomerName}", string.Empty);
            text = text.Replace("${CustomerMoney}", string.Empty);
            text = text.Replace("${CustomerDiscount}", string.Empty);
            text = text.Replace("${CustomerPoint}", string.Empty);
        }
        else
        {
            // A valid category with a positive discount wins; with no valid category, the
            // customer's own positive discount wins; otherwise the default category's discount
            // stays. E.g. a category with Id 5 and discount 0 keeps the default even if the
            // customer's own discount is 0.9.
            var discount = CustomerCategory2.DefaultCustomerCategory.Discount;
            if (customer.CustomerCategory != null && customer.CustomerCategory.Id > EntityBase.ID_NONE && customer.CustomerCategory.Discount > decimal.Zero)
            {
                discount = customer.CustomerCategory.Discount;
            }
            else if (customer.CustomerCategory == null || customer.CustomerCategory.Id <= EntityBase.ID_NONE)
            {
                if (customer.Discount != null && customer.Discount > decimal.Zero)
                {
                    discount = (decimal)customer.Discount;
                }
            }


            // The combined ${Customer} field uses the raw Money value, while ${CustomerMoney} uses
            // the normalized one.
            text = text.Replace("${Customer}", customer.Number + " " + customer.Name + " " + customer.Money);
            text = text.Replace("${CustomerNumber}", customer.Number);
            text = text.Replace("${CustomerName}", customer.Name);
            text = text.Replace("${CustomerMoney}", DecimalExtensions.Normalize(customer.Money).ToString());
            text = text.Replace("${CustomerDiscount}", DecimalExtensions.Normalize(discount).ToString());
            text = text.Replace("${CustomerPoint}", DecimalExtensions.Normalize(customer.Point).ToString());
        }

        string ticketPayment = string.Empty;
        // Each payment adds its method name, the currency symbol, the amount and one space, so the
        // joined text always ends with a space when there is any payment.
        Ticket.TicketPayments.ToList().ForEach(item =>
        {
            ticketPayment += (item.PayMethod.Name + Setting.CurrencySymbol + item.Amount + " ");
        });
        text = text.Replace("${TicketPayment}", ticketPayment);

        string _ticketOriginalAmount = DecimalExtensions.Normalize(Ticket.TotalOriginalAmount).ToString();
        string _ticketAmount = DecimalExtensions.Normalize(Ticket.TotalAmount).ToString();
        string _takeMoney = DecimalExtensions.Normalize(Ticket.TakeMoney).ToString();
        string _changeMoney = DecimalExtensions.Normalize(Ticket.ChangeMoney).ToString();

        // Even sale modes print amounts without the currency symbol, and a change string
        // containing the symbol is swapped for the fixed Change text; odd modes put the symbol
        // before all four amounts.
        if (Ticket.SaleMode % 2 == 0)
        {
            if (_changeMoney.Contains(Setting.CurrencySymbol))
            {
                _changeMoney = Resources.Print.Change;
            }
        }
        else
        {
            _ticketOriginalAmount = Setting.CurrencySymbol + _ticketOriginalAmount;
            _ticketAmount = Setting.CurrencySymbol + _ticketAmount;
            _takeMoney = Setting.CurrencySymbol + _takeMoney;
            _changeMoney = Setting.CurrencySymbol + _changeMoney;
        }

        text = text.Replace("${TicketOriginalAmount}", _ticketOriginalAmount);
        text = text.Replace("${TicketAmount}", _ticketAmount);
        text = text.Replace("${TakeMoney}", _takeMoney);

        // The discount is the original total minus the final total; e.g. 120 and 95 print 25,
        // without a currency symbol in either mode.
        text = text.Replace("${TicketDiscount}", DecimalExtensions.Normalize(Ticket.TotalOriginalAmount - Ticket.TotalAmount).ToString());
        text = text.Replace("${WipeZero}", DecimalExtensions.Normalize(Ticket.Rounding).ToString());
        text = text.Replace("${ChangeMoney}", _changeMoney);
        text = text.Replace("${TicketTotalQuantity}", DecimalExtensions.Normalize(Ticket.TotalQuantity).ToString());
        text = text.Replace("${Remarks}", Ticket.Remarks);
        text = text.Replace("${SaleType}", string.Empty);
        text = text.Replace("${WholeDiscount}", DecimalExtensions.Normalize(Ticket.WholeDiscount) + Resources.Print.Discount);
        text = text.Replace("${MarkNo}", Ticket.MarkNo);

        string TicketItems = string.Empty;
        string Item = string.Empty;

        // Without RegexOptions.Singleline the dot stops at a newline, so the whole <line-item>
        // block must sit on one text line, and the greedy group runs to the last </line-item> on
        // that line.
        Regex regex = new Regex(@"<line-item name=""[^>]*"">(.*)</line-item>");
        Match match = regex.Match(text);

        if (match.Success)
        {

            // Rows inside the block are split on <br> or </br>; empty pieces are kept but render
            // to an empty string and are dropped by the whitespace check below.
            string[] lineItemTemplates = match.Groups[1].Value.Split(new string[] { "<br>", "</br>", "\n" }, StringSplitOptions.None);

            // Output goes item by item: every template row for one item comes before the next
            // item, and each row is followed by a newline.
            foreach (TicketItem ticketItem in Ticket.TicketItems)
            {
                foreach (string lineItemTemplate in lineItemTemplates)
                {
                    Item = TicketItemTemplate(lineItemTemplate, PrinterType, ticketItem);
                    if (!string.IsNullOrWhiteSpace(Item))
                    {
                        TicketItems += Item;
                        TicketItems += "\n";
                    }
                }
            }
            // The block, tags included, is replaced by the rendered rows, or by nothing when the
            // ticket has no items; without a match the template text is left as is.
            text = Regex.Replace(text, regex.ToString(), TicketItems);
        }
        // A coupon with a code adds a section after the receipt: the promotion's own template with
        // ${BarCode} and ${CouponId} both set to the code, or a plain labelled line when that
        // template is missing or blank.
        if (Ticket.Coupon != null && !string.IsNullOrWhiteSpace(Ticket.Coupon.Code))
        {
            var promotionCoupon = ChargeRuleService.GetInstance().GetById(Ticket.Coupon.PromotionCouponId);
            if (promotionCoupon != null && !string.IsNullOrWhiteSpace(promotionCoupon.CouponTemplate))
            {
                string binCode = promotionCoupon.CouponTemplate;

                binCode = binCode.Replace("${BarCode}", Ticket.Coupon.Code);
                binCode = binCode.Replace("${CouponId}", Ticket.Coupon.Code);

                text = text + "\n" + binCode;
            }
            else
            {
                text = text + "\n\n" + Resources.Print.CouponBarCode + "： " + Ticket.Coupon.Code + "\n";
            }
        }
        return text;
    }

    /// <summary>
    /// Renders one row template for one ticket item. The name column is 18 display cells wide for
    /// the m58 printer type and 12 otherwise, and numeric columns are left-padded to 6 cells for
    /// either type.
    /// </summary>
    private static string TicketItemTemplate(string Template, string PrinterType, TicketItem item)
    {
        int PRINT_LENGTH = PrinterType == PrinterTypeEnum.m58 ? 18 : 12;
        int SPACE_LENGHT = PrinterType == PrinterTypeEnum.m58 ? 6 : 6;
        string _column = string.Empty;
        string _nextItems = string.Empty;
        string _name = string.Empty;
        string _line = Template;

        _nextItems = string.Empty;
        _name = string.Empty;
        Product2 _product = item.Product;
        _line = Template;
        // Matches [[Name]] or [[Name|a|b]] with digit groups; the digits are not read, and the
        // whole match is replaced by the padded name.
        Match counterMatcher = Regex.Match(Template, @"\[\[Name(\|\d+\|\d+)?\]\]");
        if (counterMatcher.Success)
        {
            _column = ProductNameFormatter.FormatDisplayName(_product);
            // A name wider than the column is cut to the column width, and the characters past the
            // cut are kept in _nextItems. E.g. if the cut keeps 18 of 30 characters, the other 12
            // go to the following line.
            _name = (StringWidthExtensions.GetDisplayWidth(_column) > PRINT_LENGTH) ? StringWidthExtensions.TruncateByWidth(_column, PRINT_LENGTH) : _column;
            if (_column.Length > _name.Length)
            {
                _nextItems = _column.Remove(0, _name.Length);
            }
            _line = _line.Replace(counterMatcher.Value, StringWidthExtensions.PadRightByWidth(_name, PRINT_LENGTH, ' '));
        }
        _line = _line.Replace("[[Barcode]]", _product.Barcode);
        _line = _line.Replace("[[OriginalPrice]]", StringWidthExtensions.PadLeftByWidth(DecimalExtensions.Normalize(item.OriginalPrice).ToString(), SPACE_LENGHT, ' '));
        _line = _line.Replace("[[Price]]", StringWidthExtensions.PadLeftByWidth(DecimalExtensions.Normalize(item.Price).ToString(), SPACE_LENGHT, ' '));
        _line = _line.Replace("[[Quantity]]", StringWidthExtensions.PadLeftByWidth(DecimalExtensions.Normalize(item.Quantity).ToString(), SPACE_LENGHT, ' '));
        _line = _line.Replace("[[SubAmount]]", StringWidthExtensions.PadLeftByWidth(DecimalExtensions.Normalize(item.SubAmount).ToString(), SPACE_LENGHT, ' '));
        _line = _line.Replace("[[Remarks]]", item.Remarks);
        _line = _line.Replace("[[Attribute1]]", _product.Attribute1);
        _line = _line.Replace("[[Attribute2]]", _product.Attribute2);
        _line = _line.Replace("[[Attribute3]]", _product.Attribute3);
        _line = _line.Replace("[[Attribute4]]", _product.Attribute4);



        // The overflow is neither truncated nor padded and comes after the whole row, so it
        // follows the price columns.
        if (!string.IsNullOrEmpty(_nextItems))
        {
            _line = _line + "\n" + _nextItems;
        }
        return _line;
    }
}
