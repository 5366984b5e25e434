using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Customers;

/// <summary>
/// 挂单：暂存的购物车，可关联餐桌
/// </summary>
internal sealed class HangOrder : EntityBase
{
    private List<long> tableIds = new List<long>();
    private ObservableCollection<HangOrderItem> hangOrderItems = new ObservableCollection<HangOrderItem>();
    private RestaurantTable restaurantTable;
    private RestaurantArea restaurantArea;
    private double serviceTime;

    public string Datetime { get; set; }

    public decimal TotalQuantity { get; set; }

    public decimal TotalOriginalAmount { get; set; }

    /// <summary>
    /// 挂单金额：挂单只保存原价合计
    /// </summary>
    public decimal TotalAmount
    {
        get { return TotalOriginalAmount; }
    }

    public Guide Guider { get; set; }

    public Customer2 Customer { get; set; }

    public decimal CustomerBalance { get; set; }

    public decimal CustomerPoint { get; set; }

    public string MarkNo { get; set; }

    /// <summary>
    /// 餐桌id
    /// </summary>
    public List<long> TableIds
    {
        get { return tableIds; }
        set { tableIds = value ?? new List<long>(); }
    }

    /// <summary>
    /// 餐桌id，以逗号分隔，按此保存
    /// </summary>
    public string Tables
    {
        get { return string.Join(",", TableIds); }
        set { TableIds = string.IsNullOrWhiteSpace(value) ? new List<long>() : value.Split(',').Select(long.Parse).ToList(); }
    }

    /// <summary>
    /// 餐桌uid，以逗号分隔：读取挂单时按餐桌id查得，挂单界面按此与餐桌的 Uid 比较
    /// </summary>
    public string TableIdStrings { get; set; }

    public int PeopleNum { get; set; }

    /// <summary>
    /// 挂单以来的分钟数
    /// </summary>
    public double ServiceTime
    {
        get { return serviceTime; }
        set { Set(() => ServiceTime, ref serviceTime, value); }
    }

    public string Named { get; set; }

    public decimal TaxFee { get; set; }

    public decimal ServiceFee { get; set; }

    public string Remarks { get; set; }

    public ObservableCollection<HangOrderItem> HangOrderItems
    {
        get { return hangOrderItems; }
        set { hangOrderItems = value; }
    }

    public RestaurantTable RestaurantTable
    {
        get { return restaurantTable; }
        set { Set(() => RestaurantTable, ref restaurantTable, value); }
    }

    public RestaurantArea RestaurantArea
    {
        get { return restaurantArea; }
        set { Set(() => RestaurantArea, ref restaurantArea, value); }
    }
}
