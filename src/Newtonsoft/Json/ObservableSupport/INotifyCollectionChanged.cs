namespace Newtonsoft.Json.ObservableSupport
{
	/// <summary>
	/// A contract that exposes one CollectionChanged event, typed by
	/// NotifyCollectionChangedEventHandler.
	/// </summary>
	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
