/*
 * Holds the header of one stock-taking count: times, type and method flags, cashier, remarks, send
 * status, decimal stock totals and the item rows. Most setters store a value only when it differs
 * and then raise a change notification through RaisePropertyChanged. TotalNewStock also keeps
 * TotalDifferentStock in step, so TotalOldStock must be set before TotalNewStock for the
 * difference to be right.
 */
using System.Collections.ObjectModel;
using App.Customers;

internal sealed class StockTakingRecord : EntityBase
{
	public int Sequence;

	/// <summary>
	/// Public field that starts at 1 for every new record and raises no notification when assigned.
	/// </summary>
	public int Revision = 1;

	private string serialNumber;

	private string datetime;

	private string startTime;

	private string endTime;

	private int stockTakingType;

	private int stockTakingMethod;

	private bool isZeroSubmit;

	private int missingGoods;

	private string cashierNumber;

	private string remarks;

	private int isSent;

	private decimal totalOldStock;

	private decimal totalDifferentStock;

	private decimal totalNewStock;

	private decimal totalProfitAndLossAmount;

	/// <summary>
	/// Starts as an empty collection, so StockTakingItems is non-null unless a caller assigns null.
	/// </summary>
	private ObservableCollection<StockTakingItem> stockTakingItems = new ObservableCollection<StockTakingItem>();

	/// <summary>
	/// Assigns without comparing and without notifying listeners, as do StartTime, EndTime and
	/// TotalProfitAndLossAmount.
	/// </summary>
	public string SerialNumber
	{
		get
		{
			return this.serialNumber;
		}
		set
		{
			this.serialNumber = value;
		}
	}

	public string Datetime
	{
		get
		{
			return this.datetime;
		}
		set
		{
			// String inequality compares contents, so assigning an equal string raises nothing.
			if (this.datetime != value)
			{
				this.datetime = value;
				this.RaisePropertyChanged<string>(() => this.Datetime);
			}
		}
	}

	public string StartTime
	{
		get
		{
			return this.startTime;
		}
		set
		{
			this.startTime = value;
		}
	}

	public string EndTime
	{
		get
		{
			return this.endTime;
		}
		set
		{
			this.endTime = value;
		}
	}

	public int StockTakingType
	{
		get
		{
			return this.stockTakingType;
		}
		set
		{
			if (this.stockTakingType != value)
			{
				this.stockTakingType = value;
				this.RaisePropertyChanged<int>(() => this.StockTakingType);
			}
		}
	}

	public int StockTakingMethod
	{
		get
		{
			return this.stockTakingMethod;
		}
		set
		{
			if (this.stockTakingMethod != value)
			{
				this.stockTakingMethod = value;
				this.RaisePropertyChanged<int>(() => this.StockTakingMethod);
			}
		}
	}

	public bool IsZeroSubmit
	{
		get
		{
			return this.isZeroSubmit;
		}
		set
		{
			if (this.isZeroSubmit != value)
			{
				this.isZeroSubmit = value;
				this.RaisePropertyChanged<bool>(() => this.IsZeroSubmit);
			}
		}
	}

	public int MissingGoods
	{
		get
		{
			return this.missingGoods;
		}
		set
		{
			if (this.missingGoods != value)
			{
				this.missingGoods = value;
				this.RaisePropertyChanged<int>(() => this.MissingGoods);
			}
		}
	}

	public string CashierNumber
	{
		get
		{
			return this.cashierNumber;
		}
		set
		{
			if (this.cashierNumber != value)
			{
				this.cashierNumber = value;
				this.RaisePropertyChanged<string>(() => this.CashierNumber);
			}
		}
	}

	public string Remarks
	{
		get
		{
			return this.remarks;
		}
		set
		{
			if (this.remarks != value)
			{
				this.remarks = value;
				this.RaisePropertyChanged<string>(() => this.Remarks);
			}
		}
	}

	public int IsSent
	{
		get
		{
			return this.isSent;
		}
		set
		{
			if (this.isSent != value)
			{
				this.isSent = value;
				this.RaisePropertyChanged<int>(() => this.IsSent);
			}
		}
	}

	public decimal TotalOldStock
	{
		get
		{
			return this.totalOldStock;
		}
		set
		{
			if (this.totalOldStock != value)
			{
				this.totalOldStock = value;
				this.RaisePropertyChanged<decimal>(() => this.TotalOldStock);
			}
		}
	}

	public decimal TotalDifferentStock
	{
		get
		{
			return this.totalDifferentStock;
		}
		set
		{
			if (this.totalDifferentStock != value)
			{
				this.totalDifferentStock = value;
				this.RaisePropertyChanged<decimal>(() => this.TotalDifferentStock);
			}
		}
	}

	public decimal TotalNewStock
	{
		get
		{
			return this.totalNewStock;
		}
		set
		{
			if (this.totalNewStock != value)
			{
				this.totalNewStock = value;
				// Recomputed only here and not when TotalOldStock changes. For example, old 120
				// and new 95 give a difference of -25, whose notification fires before
				// TotalNewStock's.
				this.TotalDifferentStock = this.TotalNewStock - this.TotalOldStock;
				this.RaisePropertyChanged<decimal>(() => this.TotalNewStock);
			}
		}
	}

	public decimal TotalProfitAndLossAmount
	{
		get
		{
			return this.totalProfitAndLossAmount;
		}
		set
		{
			this.totalProfitAndLossAmount = value;
		}
	}

	public ObservableCollection<StockTakingItem> StockTakingItems
	{
		get
		{
			return this.stockTakingItems;
		}
		set
		{
			// Compares references only, so items added or removed in place never reach this setter
			// and are reported only by the collection's own events.
			if (this.stockTakingItems != value)
			{
				this.stockTakingItems = value;
				this.RaisePropertyChanged<ObservableCollection<StockTakingItem>>(() => this.StockTakingItems);
			}
		}
	}
}
