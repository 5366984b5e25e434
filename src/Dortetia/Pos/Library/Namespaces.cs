// Namespaces that PayMethodItemController names in using directives but takes no type from: they
// are declared here, empty, so that those directives resolve.
namespace Dortetia.Pos.Library { }
namespace Dortetia.Pos.App.CacheData { }
namespace Dortetia.Pos.App.Page { }
