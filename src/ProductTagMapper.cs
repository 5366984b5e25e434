/*
 * Converts product tag and product-to-tag relation objects from the SDK VO types into NamedEntity
 * and ProductTagLink models by copying their fields one to one. The list methods build a new list
 * by calling the single-item converters for each element. Both list methods return an empty list
 * rather than null for null or empty input, and neither modifies the input list.
 */
using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 商品标签SDKVO转换成UImodel
/// </summary>
internal sealed class ProductTagMapper
{
    public ProductTagMapper()
    {
    }
    /// <summary>
    /// 商品标签VO转换成商品标签UImodel
    /// </summary>
    /// <param name="tagList">商品标签VO列表</param>
    public static List<NamedEntity> ToTagList(List<Dortetia.Pos.App.Sdk.Vo.SdkProductTag> tagList)
    {
        List<NamedEntity> sdkProductTaglist = new List<NamedEntity>();
        if (tagList == null || tagList.Count <= 0)
        {
            return sdkProductTaglist;
        }

        NamedEntity prodTag;
        foreach (Dortetia.Pos.App.Sdk.Vo.SdkProductTag sdkProductTag in tagList)
        {
            // ToTag returns null for a null element, and that null is added, so the output keeps
            // the same length and positions as the input.
            prodTag = ToTag(sdkProductTag);
            sdkProductTaglist.Add(prodTag);
        }

        return sdkProductTaglist;
    }

    /// <summary>
    /// 商品标签SDKVO转换成UImodel
    /// </summary>
    /// <param name="sdkProductTag">商品标签VO</param>
    public static NamedEntity ToTag(Dortetia.Pos.App.Sdk.Vo.SdkProductTag sdkProductTag)
    {
        if (sdkProductTag == null)
        {
            return null;
        }
        // Copies six fields by direct assignment with no validation or conversion.
        NamedEntity prodTag = new NamedEntity()
        {
            Uid = sdkProductTag.Uid,
            Id = sdkProductTag.Id,
            Enable = sdkProductTag.Enable,
            CreatedDate = sdkProductTag.CreatedDate,
            UpdatedDate = sdkProductTag.UpdatedDate,
            Name = sdkProductTag.Name
        };
        return prodTag;
    }

    /// <summary>
    /// 商品与商品标签对应关系集合
    /// </summary>
    /// <param name="relationList">商品与商品标签对应关系VO列表</param>
    public static List<ProductTagLink> ToRelationList(List<Dortetia.Pos.App.Sdk.Vo.SdkProductTagRelation> relationList)
    {
        List<ProductTagLink> sdkProductTagRelationlist = new List<ProductTagLink>();

        if (relationList == null || relationList.Count <= 0)
        {
            return sdkProductTagRelationlist;
        }

        ProductTagLink prodTagRelation;
        foreach (Dortetia.Pos.App.Sdk.Vo.SdkProductTagRelation sdkProductTagRelation in relationList)
        {
            // As in ToTagList, a null relation yields a null entry rather than being skipped.
            prodTagRelation = ToRelation(sdkProductTagRelation);
            sdkProductTagRelationlist.Add(prodTagRelation);

        }

        return sdkProductTagRelationlist;
    }

    /// <summary>
    /// 商品与商品标签对应关系
    /// </summary>
    /// <param name="sdkProductTagRelation">商品与商品标签对应关系VO</param>
    public static ProductTagLink ToRelation(Dortetia.Pos.App.Sdk.Vo.SdkProductTagRelation sdkProductTagRelation)
    {
        if (sdkProductTagRelation == null)
        {
            return null;
        }
        // The relation copy adds ProductId and ProductTagId to the five fields it shares with a
        // tag.
        ProductTagLink prodTagRelation = new ProductTagLink()
        {
            Uid = sdkProductTagRelation.Uid,
            Id = sdkProductTagRelation.Id,
            Enable = sdkProductTagRelation.Enable,
            CreatedDate = sdkProductTagRelation.CreatedDate,
            UpdatedDate = sdkProductTagRelation.UpdatedDate,
            ProductId = sdkProductTagRelation.ProductId,
            ProductTagId = sdkProductTagRelation.ProductTagId
        };
        return prodTagRelation;
    }


}
