using Xunit;

public class ReceiptTextTests
{
    [Fact]
    public void TruncateByWidthCutsBeforeAWideCharacterThatCrossesTheLimit()
    {
        // Each Chinese character takes two columns on the receipt: five columns hold two of them.
        Assert.Equal("ab可", "ab可乐饮料".TruncateByWidth(5));
        Assert.Equal("cola", "cola".TruncateByWidth(5));
    }
}
