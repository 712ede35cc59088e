namespace Newtonsoft.Json.ObservableSupport
{
	/// <summary>
	/// A contract that exposes one PropertyChanging event, typed by PropertyChangingEventHandler.
	/// </summary>
	public interface INotifyPropertyChanging
	{
		event PropertyChangingEventHandler PropertyChanging;
	}
}
