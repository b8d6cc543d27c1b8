// Namespaces the game's files import but take nothing from.
namespace Engine { }
namespace ui { }
namespace BriraVel.Scripting { }
namespace BriraVel.DataKeys { }
namespace BriraVel.Progress { }
namespace NDF.JSON { }
namespace NDF.JSON.Lib { }
