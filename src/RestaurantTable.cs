/*
 * Change-notifying entity built on EntityBase: each settable property stores its value and calls
 * RaisePropertyChanged only when the new value differs from the stored one. Background and
 * Foreground are read-only display strings taken from StringTable, and Background switches with
 * HasHangOrder.
 */
using App.Customers;

internal sealed class RestaurantTable : EntityBase {

    /// <summary>
    /// StringTable.edr turns these keys into the strings that Background and Foreground return.
    /// </summary>
    private const int HangOrderBackgroundKey = -923173849;
    private const int NoHangOrderBackgroundKey = -923173836;
    private const int ForegroundKey = -923173417;

    /// <summary>
    /// Passes EntityBase.ID_NONE as the id, and every other field keeps its default.
    /// </summary>
    public RestaurantTable() : base(EntityBase.ID_NONE) {

    }

    public RestaurantTable(long id) : base(id) {
    }

    /// <summary>
    /// Assigns through the properties, so each value that differs from its default raises a change
    /// notification during construction. Datetime, PeopleNum, ServiceTime, TotalAmount and
    /// HasHangOrder are not set here and keep their defaults.
    /// </summary>
    public RestaurantTable(long id, int enable, string createdDate, string updatedDate, 
        long restaurantAreaId, string number, string name, int tableOrder) : base(id, enable, createdDate, updatedDate) {
        this.RestaurantAreaId = restaurantAreaId;
        this.Number = number;
        this.Name = name;
        this.TableOrder = tableOrder;
    }

    private long _restaurantAreaId;
    public long RestaurantAreaId {
        get {
            return _restaurantAreaId;
        }
        set {
            if (_restaurantAreaId != value) {
                _restaurantAreaId = value;
                RaisePropertyChanged(() => RestaurantAreaId);
            }
        }
    }

    private string _number;
    public string Number {
        get {
            return _number;
        }
        set {
            if (_number != value) {
                _number = value;
                RaisePropertyChanged(() => Number);
            }
        }
    }

    private string _name;
    public string Name {
        get {
            return _name;
        }
        set {
            if (_name != value) {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
    }

    private int _tableOrder;
    public int TableOrder {
        get {
            return _tableOrder;
        }
        set {
            if (_tableOrder != value) {
                _tableOrder = value;
                RaisePropertyChanged(() => TableOrder);
            }
        }
    }

    private string _datetime;
    public string Datetime {
        get {
            return _datetime;
        }
        set {
            if (_datetime != value) {
                _datetime = value;
                RaisePropertyChanged(() => Datetime);
            }
        }
    }

    private int _peopleNum;
    public int PeopleNum {
        get {
            return _peopleNum;
        }
        set {
            if (_peopleNum != value) {
                _peopleNum = value;
                RaisePropertyChanged(() => PeopleNum);
            }
        }
    }

    /// <summary>
    /// The != check compares doubles exactly. NaN never equals itself, so assigning NaN raises a
    /// notification every time.
    /// </summary>
    private double _serviceTime;
    public double ServiceTime {
        get {
            return _serviceTime;
        }
        set {
            if (_serviceTime != value) {
                _serviceTime = value;
                RaisePropertyChanged(() => ServiceTime);
            }
        }
    }

    /// <summary>
    /// Decimal equality ignores scale, so assigning 1.00m after 1.0m counts as no change: the
    /// stored 1.0m is kept and no notification is raised.
    /// </summary>
    private decimal _totalAmount;
    public decimal TotalAmount {
        get {
            return _totalAmount;
        }
        set {
            if (_totalAmount != value) {
                _totalAmount = value;
                RaisePropertyChanged(() => TotalAmount);
            }
        }
    }

    private bool _hasHangOrder;
    public bool HasHangOrder {
        get {
            return _hasHangOrder;
        }
        set {
            if (_hasHangOrder != value) {
                _hasHangOrder = value;
                // Background is computed from this flag, so listeners are told it changed.
                // Foreground is notified too, even though its text does not depend on the flag.
                RaisePropertyChanged(() => Background);
                RaisePropertyChanged(() => Foreground);
                RaisePropertyChanged(() => HasHangOrder);
            }
        }
    }

    public string Background {
        get {
            // StringTable.edr is called on every read, with HangOrderBackgroundKey when
            // HasHangOrder is true and NoHangOrderBackgroundKey otherwise.
            return HasHangOrder ? StringTable.edr(HangOrderBackgroundKey) : StringTable.edr(NoHangOrderBackgroundKey);
        }
    }
    public string Foreground {
        get {
            return StringTable.edr(ForegroundKey);
        }
    }
}
