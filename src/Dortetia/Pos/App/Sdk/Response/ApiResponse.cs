/*
 * Base for every response here, holding Successed and Msg, which the overloads set one or both of.
 * With the empty constructor Successed is false and Msg is null.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Response
{
    [Serializable]
    public class ApiResponse
    {
        public ApiResponse()
        {

        }
        public ApiResponse(bool successed)
        {
            Successed = successed;
        }

        public ApiResponse(bool successed, string msg)
        {
            Successed = successed;
            Msg = msg;
        }

        public bool Successed { get; set; }
        public string Msg { get; set; }
    }
}
