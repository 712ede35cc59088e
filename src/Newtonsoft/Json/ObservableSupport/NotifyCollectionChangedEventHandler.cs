namespace Newtonsoft.Json.ObservableSupport
{
	/// <summary>
	/// The handler signature for CollectionChanged, which receives the sender and a
	/// NotifyCollectionChangedEventArgs.
	/// </summary>
	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
