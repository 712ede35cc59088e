namespace Newtonsoft.Json.ObservableSupport
{
	/// <summary>
	/// The handler signature for PropertyChanging, which receives the sender and a
	/// PropertyChangingEventArgs.
	/// </summary>
	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
