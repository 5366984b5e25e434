/*
 * Converts customer categories, customer tags and customers between the SDK value objects and the
 * app's own types, in both directions for categories and customers. Each list method builds a
 * fresh list and maps element by element through the matching single-item method. A null or empty
 * input list yields an empty list rather than null. A null element yields a null entry at the same
 * position, because every single-item method returns null for null input. Customer mapping nests
 * the category conversion, and integer flags on the SDK side become booleans on the app side and
 * back again.
 */
using App.Customers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CustomerMapper {
       /// <summary>
       /// Every list overload here is named ToCategoryList and is picked by the element type of the
       /// argument; this one converts categories from SDK to app.
       /// </summary>
       public static List<CustomerCategory2> ToCategoryList(List<SdkCustomerCategory> sdkCategories) {
        var categories = new List<CustomerCategory2>();
        if (sdkCategories == null || sdkCategories.Count <= 0) {
            return categories;
        }
        foreach (var sdkCategory in sdkCategories) {
            var category = ToCategory(sdkCategory);
            categories.Add(category);
        }
        return categories;
    }
       public static CustomerCategory2 ToCategory(SdkCustomerCategory sdkCategory) {
        if (sdkCategory == null) {
            return null;
        }
        // IsPoint is an integer on the SDK side. Only 1 maps to true, so 0, 2 or any other value
        // all map to false.
        return new CustomerCategory2 {
                Uid = sdkCategory.Uid
,                   Id = sdkCategory.Id,
                Enable = sdkCategory.Enable,
                CreatedDate = sdkCategory.CreatedDate,
                UpdatedDate = sdkCategory.UpdatedDate,
                Name = sdkCategory.Name,
                Discount = sdkCategory.Discount,
                IsPoint = (sdkCategory.IsPoint == 1),
                DefaultImagePath = sdkCategory.DefaultImagePath
        };
    }
       public static List<SdkCustomerCategory> ToCategoryList(List<CustomerCategory2> categories) {
        List<SdkCustomerCategory> sdkCategories = new List<SdkCustomerCategory>();
        if (categories == null || categories.Count <= 0) {
            return sdkCategories;
        }
        SdkCustomerCategory sdkCategory;
        foreach (var category in categories) {
            sdkCategory = ToSdkCategory(category);
            sdkCategories.Add(sdkCategory);
        }
        return sdkCategories;
    }
       public static SdkCustomerCategory ToSdkCategory(CustomerCategory2 category) {
        if (category == null) {
            return null;
        }
        // This is the reverse of ToCategory, and anything but true gives 0. An SDK value of 2 read
        // in and written back therefore comes out as 0.
        return new SdkCustomerCategory {
                Uid = category.Uid
,                   Id = category.Id,
                Enable = category.Enable,
                CreatedDate = category.CreatedDate,
                UpdatedDate = category.UpdatedDate,
                Name = category.Name,
                Discount = category.Discount,
                IsPoint = (category.IsPoint == true ? 1 : 0),
                DefaultImagePath = category.DefaultImagePath
        };
    }
       /// <summary>
       /// This ToCategoryList overload maps customer tags, and only the base entity fields and Name
       /// are copied.
       /// </summary>
       public static List<NamedEntity3> ToCategoryList(List<SdkCustomerTag> sdkTags) {
        var tags = new List<NamedEntity3>();
        if (sdkTags == null || sdkTags.Count <= 0) {
            return tags;
        }
        NamedEntity3 tag;
        foreach (var sdkTag in sdkTags) {
            tag = ToTag(sdkTag);
            tags.Add(tag);
        }
        return tags;
    }
       public static NamedEntity3 ToTag(SdkCustomerTag sdkTag) {
        if (sdkTag == null) {
            return null;
        }
        return new NamedEntity3 {
                Uid = sdkTag.Uid
,                   Id = sdkTag.Id,
                Enable = sdkTag.Enable,
                CreatedDate = sdkTag.CreatedDate,
                UpdatedDate = sdkTag.UpdatedDate,
                Name = sdkTag.Name
        };
    }
       public static List<Customer2> ToCategoryList(List<SdkCustomer> sdkCustomers) {
        var customers = new List<Customer2>();
        if (sdkCustomers == null || sdkCustomers.Count <= 0) {
            return customers;
        }
        Customer2 customer;
        foreach (var sdkCustomer in sdkCustomers) {
            customer = ToCustomer(sdkCustomer);
            customers.Add(customer);
        }
        return customers;
    }
       public static Customer2 ToCustomer(SdkCustomer sdkCustomer) {
        if (sdkCustomer == null) {
            return null;
        }
        // The four SDK counts may be null, and each null becomes 0 here. After mapping, a missing
        // count and a real zero look the same.
        var passProductNum = sdkCustomer.PassProductNum ?? 0;
        var shoppingCardNum = sdkCustomer.ShoppingCardNum ?? 0;
        var couponCodeNum = sdkCustomer.CouponCodeNum ?? 0;
        var petNum = sdkCustomer.PetNum ?? 0;
        // The nested category goes through ToCategory, so a customer without a category keeps a
        // null CustomerCategory.
        var category = ToCategory(sdkCustomer.SdkCustomerCategory);
        // Credit maps like IsPoint: only 1 becomes IsCredit true.
        return new Customer2 {
                Uid = sdkCustomer.Uid
,                   Id = sdkCustomer.Id,
                Enable = sdkCustomer.Enable,
                CreatedDate = sdkCustomer.CreatedDate,
                UpdatedDate = sdkCustomer.UpdatedDate,
                CustomerCategory = category,
                Number = sdkCustomer.Number,
                Password = sdkCustomer.Password,
                Name = sdkCustomer.Name,
                Birthday = sdkCustomer.Birthday,
                Tel = sdkCustomer.Tel,
                Address = sdkCustomer.Address,
                QQ = sdkCustomer.QQ,
                Email = sdkCustomer.Email,
                Discount = sdkCustomer.Discount,
                Point = sdkCustomer.Point,
                Money = sdkCustomer.Money,
                IsCredit = (sdkCustomer.Credit == 1 ? true : false),
                JoinDate = sdkCustomer.JoinDate,
                ExpireDate = sdkCustomer.ExpireDate,
                Remarks = sdkCustomer.Remarks,
                PassProductNum = passProductNum,
                ShoppingCardNum = shoppingCardNum,
                CouponCodeNum = couponCodeNum,
                PetNum = petNum
        };
    }
       /// <summary>
       /// This ToCategoryList overload turns app customers back into SDK customers.
       /// </summary>
       public static List<SdkCustomer> ToCategoryList(List<Customer2> customers) {
        var sdkCustomers = new List<SdkCustomer>();
        if (customers == null || customers.Count <= 0) {
            return sdkCustomers;
        }
        SdkCustomer sdkCustomer;
        foreach (var customer in customers) {
            sdkCustomer = ToSdkCustomer(customer);
            sdkCustomers.Add(sdkCustomer);
        }
        return sdkCustomers;
    }
       public static SdkCustomer ToSdkCustomer(Customer2 customer) {
        if (customer == null) {
            return null;
        }
        // The counts go back as they are, so nulls replaced with 0 on the way in return as 0.
        // IsCredit true becomes 1 and false becomes 0. The category goes through ToSdkCategory,
        // which keeps null as null.
        return new SdkCustomer {
                Uid = customer.Uid
,                   Id = customer.Id,
                Enable = customer.Enable,
                CreatedDate = customer.CreatedDate,
                UpdatedDate = customer.UpdatedDate,
                Number = customer.Number,
                Password = customer.Password,
                SdkCustomerCategory = ToSdkCategory(customer.CustomerCategory),
                Name = customer.Name,
                Tel = customer.Tel,
                QQ = customer.QQ,
                Birthday = customer.Birthday,
                Address = customer.Address,
                Remarks = customer.Remarks,
                Email = customer.Email,
                Discount = customer.Discount,
                Point = customer.Point,
                Money = customer.Money,
                Credit = (customer.IsCredit ? 1 : 0),
                JoinDate = customer.JoinDate,
                ExpireDate = customer.ExpireDate,
                PassProductNum = customer.PassProductNum,
                ShoppingCardNum = customer.ShoppingCardNum,
                CouponCodeNum = customer.CouponCodeNum,
                PetNum = customer.PetNum
        };
    }
}
