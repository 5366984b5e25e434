/*
 * Holds a single string value, Content, on top of the shared EntityBase fields.
 */
using App.Customers;

internal sealed class ContentEntity : EntityBase
{
    private string content;
    public ContentEntity()
    {
    }

    public string Content
    {
        get
        {
            return content;
        }
        set
        {
            content = value;
        }
    }
}
