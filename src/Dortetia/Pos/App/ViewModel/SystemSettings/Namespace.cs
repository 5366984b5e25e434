// A namespace that FunctionSettingView names in a using directive but takes no type from: it is
// declared here, empty, so that the directive resolves.
namespace Dortetia.Pos.App.ViewModel.SystemSettings { }
