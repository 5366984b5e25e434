/*
 * Keeps a reference to the PromotionContext passed at construction.
 */
using System.Windows;

internal sealed class ConnectionHolder
{
	public ConnectionHolder(PromotionContext e)
	{
		this.context = e;
	}

	private PromotionContext context;
}
