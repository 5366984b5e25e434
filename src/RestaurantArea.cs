/*
 * Holds a restaurant area's name, table count and table collection as an entity whose setters
 * raise change notifications only when the value actually changes.
 */
using System.Collections.ObjectModel;
using App.Customers;

internal sealed class RestaurantArea : EntityBase
{
    private string name;
    private int tableNum;
    private ObservableCollection<RestaurantTable> restaurantTables = new ObservableCollection<RestaurantTable>();

    /// <summary>
    /// Without an id, the area is created with EntityBase.ID_NONE.
    /// </summary>
    public RestaurantArea() : base(EntityBase.ID_NONE)
    {
    }

    public RestaurantArea(long id) : base(id)
    {
    }

    public string Name
    {
        get { return name; }
        set
        {
            if (name != value)
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }
    }

    public int TableNum
    {
        get { return tableNum; }
        set
        {
            if (tableNum != value)
            {
                tableNum = value;
                RaisePropertyChanged(() => TableNum);
            }
        }
    }

    /// <summary>
    /// Starts as an empty collection, but the setter accepts any reference, null included, and
    /// notifies only when the reference differs. Adding or removing tables inside the collection
    /// raises no RestaurantTables notice from this class.
    /// </summary>
    public ObservableCollection<RestaurantTable> RestaurantTables
    {
        get { return restaurantTables; }
        set
        {
            if (restaurantTables != value)
            {
                restaurantTables = value;
                RaisePropertyChanged(() => RestaurantTables);
            }
        }
    }
}
