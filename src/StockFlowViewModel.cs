/*
 * Holds the display fields for one stock flow document as a bindable view model; each property
 * setter stores its value and raises a change notification only when the new value differs from
 * the current one.
 */
using GalaSoft.MvvmLight;

///  <summary>
///  库存流水单
///  </summary>
internal sealed class StockFlowViewModel : ViewModelBase
{
    private long m_id;
    ///  <summary>
    ///  单据Id
    ///  </summary>
    public long Id
    {
        get
        {
            return this.m_id;
        }
        set
        {
            if (this.m_id != value)
            {
                this.m_id = value;
                RaisePropertyChanged(() => this.Id);
            }
        }
    }

    private string m_stockFlowTypeName;
    ///  <summary>
    ///  流水类型名称
    ///  </summary>
    public string StockFlowTypeName
    {
        get
        {
            return this.m_stockFlowTypeName;
        }
        set
        {
            if (this.m_stockFlowTypeName != value)
            {
                this.m_stockFlowTypeName = value;
                RaisePropertyChanged(() => this.StockFlowTypeName);
            }
        }
    }

    /// <summary>
    /// Unlike m_id and m_stockFlowTypeName, this backing store is a public auto-property, so
    /// assigning it directly changes FromStoreName without a notification; the same holds for
    /// m_stockFlowNo and m_status.
    /// </summary>
    public string m_fromStoreName { get; set; }
    ///  <summary>
    ///  来源门店名称
    ///  </summary>
    public string FromStoreName
    {
        get
        {
            return this.m_fromStoreName;
        }
        set
        {
            // String inequality here is ordinal, so null and an empty string count as different
            // values and switching between them notifies.
            if (this.m_fromStoreName != value)
            {
                this.m_fromStoreName = value;
                RaisePropertyChanged(() => this.FromStoreName);
            }
        }
    }

    public string m_stockFlowNo { get; set; }
    ///  <summary>
    ///  流水单号
    ///  </summary>
    public string StockFlowNo
    {
        get
        {
            return this.m_stockFlowNo;
        }
        set
        {
            if (this.m_stockFlowNo != value)
            {
                this.m_stockFlowNo = value;
                RaisePropertyChanged(() => this.StockFlowNo);
            }
        }
    }

    public string m_status { get; set; }
    ///  <summary>
    ///  状态
    ///  </summary>
    public string Status
    {
        get
        {
            return this.m_status;
        }
        set
        {
            if (this.m_status != value)
            {
                this.m_status = value;
                RaisePropertyChanged(() => this.Status);
            }
        }
    }

}
