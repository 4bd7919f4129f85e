// Namespaces of the game's shared libraries that scripts import without using anything from them.
namespace AI { }
namespace Steganography { }
namespace LoE.UI { }
namespace LoE.Data.Main { }
namespace LoE.Data.Items { }
namespace LoE.Shared.Protocol { }
namespace LoE.Pathfinding { }
namespace CGS.Unity { }
namespace CGS.Common { }
namespace Athena.Enums { }
namespace Athena.Serializers { }
