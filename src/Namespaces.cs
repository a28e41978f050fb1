// Namespaces that files import and take nothing from.
namespace HeavenLibrary.Audio { }
namespace HeavenLibrary.EventSystems { }
namespace HeavenLibrary.Object { }
namespace HeavenLibrary.AssetManager { }
namespace Assets.Script.Common { }
namespace Assets.Script.Configs { }
namespace Assets.Script.Game2.Manager { }
namespace BerryNet { }
namespace Berry.Unity.SQLiteDBStore { }
namespace Common { }
namespace HotfixLua { }
namespace GameDataEditor { }
