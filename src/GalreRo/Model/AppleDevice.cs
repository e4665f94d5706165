/*
 * Enumerates Apple device form factors, with Default as the zero value.
 */
namespace GalreRo.Model
{
	public enum AppleDevice
	{
		Default,
		Phone4,
		Phone5,
		Phone6,
		Phone6Plus,
		Pad,
	}
}
