// The article browser (WikipediaNS/FullScreenWindow.xaml.cs) imports this namespace and uses no type
// from it.
namespace Evritra.SimpleTap.UI.Contracts
{
}
