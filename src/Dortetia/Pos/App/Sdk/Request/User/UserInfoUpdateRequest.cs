/*
 * Sends credentials with the contact details to change, typed to UserInfoUpdateResponse. Unlike
 * most requests here, it uses public fields rather than properties.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserInfoUpdateRequest : ApiRequest<UserInfoUpdateResponse>
    {
        public string Username;
        public string Password;

        public string Email;
        public string Tel;
        public string Company;
        public string Address;
        /// <summary>
        /// Industry is a plain int, so a request that never sets it sends 0 rather than nothing.
        /// </summary>
        public int Industry;

        public UserInfoUpdateRequest()
        {
        }

        public UserInfoUpdateRequest(string username, string password,
            string email, string tel, string company, string address, int industry)
        {
            Username = username;
            Password = password;

            Email = email;
            Tel = tel;
            Company = company;
            Address = address;
            Industry = industry;
        }
    }
}
