/*
 * Sign-in request holding credentials plus an int TerminalType, typed to UserSignInResponse. The
 * public constants give the named terminal values, but the constructor does not check that the
 * passed value is one of them.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserSignInRequest : ApiRequest<UserSignInResponse>
    {
        /// <summary>
        /// The PC variants sit at 100 to 103, TERMINAL_TYPE_PAD_POS at 200 and TERMINAL_TYPE_MYSHOP
        /// at 300.
        /// </summary>
        public const int TERMINAL_TYPE_PC_POS_FREE = 100;
        public const int TERMINAL_TYPE_PC_POS_MUTIMACHINE = 101;
        public const int TERMINAL_TYPE_PC_POS_NET = 102;
        public const int TERMINAL_TYPE_PC_POS_PRO = 103;

        public const int TERMINAL_TYPE_PAD_POS = 200;
        public const int TERMINAL_TYPE_MYSHOP = 300;

        public UserSignInRequest()
        {

        }

        public UserSignInRequest(string username, string password, int terminalType)
        {
            Username = username;
            Password = password;
            TerminalType = terminalType;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public int TerminalType { get; set; }
    }
}
