/*
 * Top spacing modes, with None as the default value 0.
 */
namespace GalreRo.Model
{
    public enum TopSpacing
    {
        None,
        Status,
        SmallNav,
        LargeNav,
        Custom,
    }
}
