/// <summary>
/// Holds seven values for one record behind getter and setter pairs. Label, description, start date
/// and remarks are strings, quantity and amount are long, and status is int. Setters store values
/// as given, with no checks and no change notification.
/// </summary>
sealed class DataRecord
{
    private string label;
    public string GetLabel() { return label; }
    public void SetLabel(string value) { label = value; }
    private string description;
    public string GetDescription() { return description; }
    public void SetDescription(string value) { description = value; }
    private long quantity;
    public long GetQuantity() { return quantity; }
    public void SetQuantity(long value) { quantity = value; }
    private string startDate;
    public string GetStartDate() { return startDate; }
    public void SetStartDate(string value) { startDate = value; }
    private long amount;
    public long GetAmount() { return amount; }
    public void SetAmount(long value) { amount = value; }
    private string remarks;
    public string GetRemarks() { return remarks; }
    public void SetRemarks(string value) { remarks = value; }
    private int status;
    public int GetStatus() { return status; }
    public void SetStatus(int value) { status = value; }
}
