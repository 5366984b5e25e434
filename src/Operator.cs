/*
 * An operator record holding job number, password, name, phone, role and permission flags on top
 * of EntityBase's id. Only Name raises a change notification, and only when the value actually
 * changes; the other setters just store the value. AllCashier is one shared static instance with
 * the id ID_ALL and the name ServerConst.ALL.
 */
using App.Customers;

internal sealed class Operator : EntityBase
{
    /// <summary>
    /// Static and mutable: every caller gets the same object, so a change to one of its properties
    /// is seen everywhere.
    /// </summary>
    public static Operator AllCashier = new Operator()
    {
        Id = ID_ALL,
        Name = ServerConst.ALL
    };

    private string mJobNumber;

    private string mPassword;

    private string mName;

    private string mTel;

    private long mRoleId;

    private bool mHasFrontendAuth;

    private bool mHasBackendAuth;
    private bool mIsSystem;

    private string mRoleName;

    public string JobNumber
    {
        get { return mJobNumber; }
        set
        {
            mJobNumber = value;
        }
    }

    public string Password
    {
        get { return mPassword; }
        set { mPassword = value; }
    }

    public string Name
    {
        get { return mName; }
        set
        {
            if (mName != value)
            {
                mName = value;
                RaisePropertyChanged(() => Name);
            }
        }
    }

    public string Tel
    {
        get { return mTel; }
        set
        {
            mTel = value;
        }
    }

    public long RoleId
    {
        get { return mRoleId; }
        set { mRoleId = value; }
    }

    public bool HasFrontendAuth
    {
        get { return mHasFrontendAuth; }
        set { mHasFrontendAuth = value; }
    }

    public bool HasBackendAuth
    {
        get { return mHasBackendAuth; }
        set { mHasBackendAuth = value; }
    }

    public bool IsSystem
    {
        get { return mIsSystem; }
        set { mIsSystem = value; }
    }

    public string RoleName
    {
        get { return mRoleName; }
        set { mRoleName = value; }
    }

    /// <summary>
    /// Default construction passes ID_NONE as the id.
    /// </summary>
    public Operator()
        : this(ID_NONE)
    {
    }

    public Operator(long id)
        : base(id)
    {
    }
}
