/*
 * Converts store images from the SDK into download items for the app, copying the ids, dates,
 * type, name and path field by field. The business id comes from the SDK image's Bid field.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class StoreImageMapper
{
    public StoreImageMapper()
    {
    }

    /// <summary>
    /// A null or empty list gives an empty list, never null.
    /// </summary>
    public static List<DownloadItem> MapImages(List<SdkStoreImage> list)
    {
        List<DownloadItem> items = new List<DownloadItem>();
        if (list != null && list.Count > 0)
        {
            foreach (SdkStoreImage sdkStoreImage in list)
            {
                DownloadItem item = StoreImageMapper.MapImage(sdkStoreImage);
                items.Add(item);
            }
        }
        return items;
    }

    public static DownloadItem MapImage(SdkStoreImage sdkStoreImage)
    {
        // A null entry maps to null, and MapImages adds that null to its result list.
        if (sdkStoreImage == null)
        {
            return null;
        }
        return new DownloadItem()
        {
            Uid = sdkStoreImage.Uid,
            Id = sdkStoreImage.Id,
            Enable = sdkStoreImage.Enable,
            CreatedDate = sdkStoreImage.CreatedDate,
            UpdatedDate = sdkStoreImage.UpdatedDate,
            Btype = sdkStoreImage.Btype,
            BusinessId = sdkStoreImage.Bid,
            Name = sdkStoreImage.Name,
            Path = sdkStoreImage.Path
        };
    }
}
