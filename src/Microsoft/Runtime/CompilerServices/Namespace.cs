// ProductStockViewModel and SettingsViewModel2 import this namespace; none of the types they use
// comes from it, so it holds no class.
namespace Microsoft.Runtime.CompilerServices
{
}
