/*
 * The three bottom spacing choices: None, Nav and Custom.
 */
namespace GalreRo.Model
{
	public enum BottomSpacing
	{
		None,
		Nav,
		Custom,
	}
}
