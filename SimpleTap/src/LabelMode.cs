/*
 * Chooses how a label enters editing; ReadOnlyNoBorder shares the double-click mode's value, zero.
 */
namespace Evritra.SimpleTap
{
	public enum LabelMode
	{
		ReadOnlyDoubleClickRequiredToEdit,
		ReadOnlySingleClickRequiredToEdit,
		Edit,
		ReadOnlyNoBorder = ReadOnlyDoubleClickRequiredToEdit
	}
}
