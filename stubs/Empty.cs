// Stand-in for the DevToDev analytics SDK (DevToDev.Analytics) and the Dll plugin namespace: imported by the game, nothing used.
namespace DevToDev.Analytics
{
    internal static class DevToDevPlaceholder
    {
    }
}

namespace Dll
{
    internal static class DllPlaceholder
    {
    }
}
