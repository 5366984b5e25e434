/*
 * A test-device click handler that shows three values through UiMessenger in order, then a
 * completion dialog.
 */
using System;

internal sealed class HelpLinkHandler
{
    private void TestDevice_Click(object sender, EventArgs e)
    {
        UiMessenger.ShowData(MessageType.POWER_ON);
        UiMessenger.ShowData(ServerConst.PRODUCT_NAME);
        UiMessenger.ShowData(ConfigKey.DRV);
        UiMessenger.ShowDialog(GlobalConst.TEST_COMPLETED);
    }
}
