// Stand-in for DoozyUI, Android Goodies and Union Assets: the scripts only import these namespaces, so each holds one internal marker type (a plain stand-in).
namespace DoozyUI
{
    internal static class Marker
    {
    }
}

namespace DeadMosquito.AndroidGoodies
{
    internal static class Marker
    {
    }
}

namespace UnionAssets.FLE
{
    internal static class Marker
    {
    }
}
