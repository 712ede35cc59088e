/*
 * A callback signature that receives the sender and an AddingNewEventArgs describing the item
 * being added.
 */
namespace Newtonsoft.Json.ObservableSupport
{
	public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
}
