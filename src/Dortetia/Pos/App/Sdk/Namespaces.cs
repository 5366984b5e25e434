// Namespaces that the code names in using directives but takes no type from: they are declared
// here, empty, so that those directives resolve.
namespace Dortetia.Pos.App.Sdk.Util { }
namespace Dortetia.Pos.App.Sdk.Enumerable { }
namespace Dortetia.Pos.App.Sdk.Dao { }
namespace Dortetia.Pos.App.Sdk.Model { }
namespace Dortetia.Pos.App.Sdk.Entity { }
namespace Dortetia.Pos.App.Sdk.Business { }
