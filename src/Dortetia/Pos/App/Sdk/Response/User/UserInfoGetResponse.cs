/*
 * Returns contact details (email, tel, company, address) and an int Industry with the outcome. The
 * shorter constructors set only the base fields, leaving the strings null and Industry at 0.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    [Serializable]
    public class UserInfoGetResponse : ApiResponse
    {
        public UserInfoGetResponse()
        {
        }

        public UserInfoGetResponse(bool successed) : base(successed)
        {
        }

        public UserInfoGetResponse(bool successed, string msg):base(successed,msg)
        {
        }

        /// <summary>
        /// Fills all five detail properties after the base constructor has set Successed and Msg.
        /// </summary>
        public UserInfoGetResponse(bool successed, string msg,
            string email,string tel,string company,string address,int industry):base(successed,msg)
        {
            Email = email;
            Tel = tel;
            Company = company;
            Address = address;
            Industry = industry;
        }

        public string Email { get; set; }
        public string Tel { get; set; }
        public string Company { get; set; }
        public string Address { get; set; }
        public int Industry { get; set; }
    }
}
