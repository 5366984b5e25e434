/*
 * Filters a list of PricedItem by rule entries: rules whose Status is 2 remove matching items, and
 * every other rule selects items to keep. A rule's Label picks the comparison (item Id, item Code,
 * or any entry in ProductIds), and its Identifier is the value compared. Exclusions are applied
 * first to a working copy. If any inclusion rules exist, the result is only the items they select;
 * otherwise it is whatever survived the exclusions.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 商品查询条件过滤
/// </summary>
internal sealed class ItemFilter
{
    public ItemFilter()
    {

    }


    /// <summary>
    /// 商品条件过滤
    ///    保证入参数据不会被修改
    /// @param products
    /// @param searchables
    /// </summary>
    public static List<PricedItem> ApplyRules(List<PricedItem> products, List<AreaInfo> searchables)
    {
        if (searchables == null || searchables.Count <= 0)
        {
            // With no rules, the caller's own list instance is returned, not a copy.
            return products;
        }
        // A shallow copy, so RemoveAt below never touches the caller's list, though the items
        // themselves are shared.
        products = new List<PricedItem>(products);

        List<AreaInfo> unIncludelist = new List<AreaInfo>();
        List<AreaInfo> includelist = new List<AreaInfo>();
        foreach (AreaInfo searchable in searchables)
        {
            if (searchable.Status == 2)
            {
                unIncludelist.Add(searchable);
            }
            else
            {
                includelist.Add(searchable);
            }
        }

        // Rules whose Label matches none of the three table entries are skipped without effect.
        foreach (AreaInfo searchable in unIncludelist)
        {
            if (StringTable.Get(-922858821).Equals(searchable.Label))
            {
                long categoryId = searchable.Identifier;
                // Walking backwards keeps RemoveAt from shifting unvisited items, so adjacent
                // matches are not skipped.
                for (int index = products.Count - 1; index >= 0; --index)
                {
                    if (products[index].Id.Equals(categoryId))
                    {
                        products.RemoveAt(index);
                    }
                }
            }
            else if (StringTable.Get(-922842408).Equals(searchable.Label))
            {
                long brandId = searchable.Identifier;
                for (int index = products.Count - 1; index >= 0; --index)
                {
                    if (products[index].Code.Equals(brandId))
                    {
                        products.RemoveAt(index);
                    }
                }
            }
            else if (StringTable.Get(-922858843).Equals(searchable.Label))
            {
                long productTagId = searchable.Identifier;
                for (int index = products.Count - 1; index >= 0; --index)
                {
                    PricedItem product = products[index];
                    for (int tagindex = product.ProductIds.Count - 1; tagindex >= 0; --tagindex)
                    {
                        if (product.ProductIds[tagindex].Equals(productTagId))
                        {
                            products.RemoveAt(index);
                            // Stops the tag scan once the item is removed; continuing would call
                            // RemoveAt again on the same index, which now holds a different item.
                            break;
                        }
                    }
                }
            }
        }
        if (includelist.Count == 0)
        {
            return products;
        }

        // Each selected item is moved out of the working list, so an item matched by two inclusion
        // rules is added only once, under the first rule that hits it.
        List<PricedItem> newList = new List<PricedItem>();
        foreach (AreaInfo searchable in includelist)
        {
            if (StringTable.Get(-922858821).Equals(searchable.Label))
            {
                long categoryId = searchable.Identifier;
                for (int index = products.Count - 1; index >= 0; --index)
                {
                    if (products[index].Id.Equals(categoryId))
                    {
                        // Because the loop runs backwards, matches come out in reverse order: with
                        // items A, B, C where A and C match, newList gets C then A.
                        newList.Add(products[index]);
                        products.RemoveAt(index);
                    }
                }
            }
            else if (StringTable.Get(-922842408).Equals(searchable.Label))
            {
                long brandId = searchable.Identifier;
                for (int index = products.Count - 1; index >= 0; --index)
                {
                    if (products[index].Code.Equals(brandId))
                    {
                        newList.Add(products[index]);
                        products.RemoveAt(index);
                    }
                }
            }
            else if (StringTable.Get(-922858843).Equals(searchable.Label))
            {
                long productTagId = searchable.Identifier;
                for (int index = products.Count - 1; index >= 0; --index)
                {
                    for (int tagindex = products[index].ProductIds.Count - 1; tagindex >= 0; --tagindex)
                    {
                        if (products[index].ProductIds[tagindex].Equals(productTagId))
                        {
                            newList.Add(products[index]);
                            products.RemoveAt(index);
                            break;
                        }
                    }
                }
            }
        }
        // Items that no inclusion rule matched are dropped here.
        return newList;
    }

}
