/*
 * Typed API request whose reply is read as a shop version info response.
 */
using Dortetia.Pos.App.Sdk.Response.Notice;

internal sealed class ShopVersionInfoRequest : Dortetia.Pos.App.Sdk.Request.ApiRequest<ShopVersionInfoResponse> { }
