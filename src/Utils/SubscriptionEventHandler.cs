/*
 * Delegate a subscription raises with the new value first, then the old value.
 */
namespace LanviVex.Utils
{
	public delegate void SubscriptionEventHandler<T>(Subscription<T> sender, T newValue, T oldValue);
}
