/*
 * Entity with a name and an integer print type, both plain get/set properties. The id goes to
 * EntityBase, and the parameterless constructor passes EntityBase.ID_NONE as that id.
 */
using System.Data.Common;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

sealed class PrintSetting : EntityBase  
{
    private string pName;
    private int pPrintType;

    public PrintSetting()
        : base(EntityBase.ID_NONE)
    {
    }
     
    public PrintSetting(long id)
        : base(id)
    {
    }
     
    public string Name
    {
        get { return this.pName; }
        set { this.pName = value; }
    }
     
    public int PrintType
    {
        get { return this.pPrintType; }
        set { this.pPrintType = value; }
    }
}
