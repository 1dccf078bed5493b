// Stands in for WinRT's Windows.Foundation: the event delegate of the Bluetooth LE surface.

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
