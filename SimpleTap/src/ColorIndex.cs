/*
 * Names ten colors by index; Black is zero, so default(ColorIndex) is Black.
 */
namespace Evritra.SimpleTap
{
	public enum ColorIndex
	{
		Black,
		Red,
		Green,
		Blue,
		Gray,
		Orange,
		Pink,
		Teal,
		Indigo,
		Yellow,
	}
}
