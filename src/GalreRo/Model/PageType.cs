/*
 * Enumerates page kinds, numbered 0, 1 and 2 in declaration order.
 */
namespace GalreRo.Model
{
    public enum PageType
    {
        Flow,
        Wireframe,
        Folder,
    }
}
