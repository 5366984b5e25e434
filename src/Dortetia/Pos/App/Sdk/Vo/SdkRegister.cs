/*
 * Carries sign-up details: user name, mobile, email, password, name, sex, company, phone, address
 * and industry.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    using System;

    [Serializable]
    public class SdkRegister
    {
        /// <summary>
        /// All ten are private fields with no properties, so only the long constructor sets them
        /// and code outside the class sees them only through reflection or field-based
        /// serialization.
        /// </summary>
        private string Username;
        private string Mobile;
        private string Email;
        private string Password;
        private string Name;
        private int Sex;
        private string Company;
        private string Tel;
        private string Address;
        private int Industry;

        /// <summary>
        /// Leaves the strings null and Sex and Industry at 0.
        /// </summary>
        public SdkRegister()
        {
        }

        public SdkRegister(
        string username, string mobile, string email, string password,
        string name, int sex, string company, string tel, string address,
        int industry)
        {
            Username = username;
            Mobile = mobile;
            Email = email;
            Password = password;
            Name = name;
            Sex = sex;
            Company = company;
            Tel = tel;
            Address = address;
            Industry = industry;
        }
    }
}
