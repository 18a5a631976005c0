// Stand-in for the namespaces MarchingBytes, FixedPointy and Localization: the game's files import
// them and use nothing from them; each holds one internal placeholder so that the namespace exists.
namespace MarchingBytes { internal static class Placeholder { } }
namespace FixedPointy { internal static class Placeholder { } }
namespace Localization { internal static class Placeholder { } }
