/*
 * Copies SDK restaurant areas and tables, field by field, into the app's RestaurantArea and
 * RestaurantTable models. The list mappers return a new empty list for null or empty input.
 * Otherwise they map each element in order, so a null element becomes a null entry. The two
 * MapAreas overloads share a name, and the element type of the argument selects between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dortetia.Pos.App.Sdk.Vo;
using log4net;

internal sealed class RestaurantMapper
{
    public static List<RestaurantArea> MapAreas(List<SdkRestaurantArea> areas)
    {
        List<RestaurantArea> result = new List<RestaurantArea>();
        if (areas == null || areas.Count <= 0)
        {
            return result;
        }
        RestaurantArea area;
        foreach (SdkRestaurantArea item in areas)
        {
            area = MapArea(item);
            result.Add(area);
        }
        return result;
    }
    public static RestaurantArea MapArea(SdkRestaurantArea area)
    {
        if (area == null)
        {
            return null;
        }
        // A missing table count becomes 0 instead of staying null.
        int tableNum = area.TableNum.HasValue ? area.TableNum.Value : 0;
        return new RestaurantArea
        {
            Uid = area.Uid,
            Id = area.Id,
            Enable = area.Enable,
            CreatedDate = area.CreatedDate,
            UpdatedDate = area.UpdatedDate,
            Name = area.Name,
            TableNum = tableNum
        };
    }
    /// <summary>
    /// Passing a list of SdkRestaurantTable selects this overload over the area version.
    /// </summary>
    public static List<RestaurantTable> MapAreas(List<SdkRestaurantTable> tables)
    {
        List<RestaurantTable> result = new List<RestaurantTable>();
        if (tables == null || tables.Count <= 0)
        {
            return result;
        }
        RestaurantTable table;
        foreach (SdkRestaurantTable item in tables)
        {
            table = MapTable(item);
            result.Add(table);
        }
        return result;
    }
    public static RestaurantTable MapTable(SdkRestaurantTable table)
    {
        if (table == null)
        {
            return null;
        }
        return new RestaurantTable
        {
            Uid = table.Uid,
            Id = table.Id,
            Enable = table.Enable,
            CreatedDate = table.CreatedDate,
            UpdatedDate = table.UpdatedDate,
            RestaurantAreaId = table.RestaurantAreaId,
            Number = table.Number,
            Name = table.Name,
            TableOrder = table.TableOrder
        };
    }
}
