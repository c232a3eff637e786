/*
 * Lists the actions the program can take when launched; Nothing is zero, so it is the default.
 */
namespace Evritra.SimpleTap
{
	public enum ActionToDoWhenLaunched
	{
		Nothing,
		OpenSettings,
		OpenAddNewTileWizard,
		DeleteTile
	}
}
