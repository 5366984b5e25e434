/*
 * Holds a shopping card history reply as an ApiResponse, with Newtonsoft.Json filling the private
 * list from the "sdkShoppingCardHistories" property and a getter and setter exposing it.
 */
using Dortetia.Pos.App.Sdk.Response;
using Dortetia.Pos.App.Sdk.Vo;
using System.Collections.Generic;

internal sealed class ShoppingCardHistoryResponse:ApiResponse
{
    /// <summary>
    /// Filled from the reply, else null until SetShoppingCardHistories is called.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("sdkShoppingCardHistories")]
    private List<SdkShoppingCardHistory> body;
    public ShoppingCardHistoryResponse()
    {
    }

    public ShoppingCardHistoryResponse(bool e, string n)
        : base(e, n)
    {
    }

    public List<SdkShoppingCardHistory> GetShoppingCardHistories()
    {
        // Returns the stored list itself, not a copy.
        return body;
    }

    public void SetShoppingCardHistories(List<SdkShoppingCardHistory> body)
    {
        // Keeps the caller's list reference, null included.
        this.body = body;
    }
}
