// Stand-in for the namespaces of the UICollections plug-in (UICollections, UICollections.ObjectPool): the game only
// names them in using directives, so each holds one empty placeholder type.
namespace UICollections
{
	internal static class Placeholder { }
}

namespace UICollections.ObjectPool
{
	internal static class Placeholder { }
}
