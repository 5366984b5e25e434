/*
 * Turns a flat list of Category records into a tree of bindable nodes. BuildTreeFromDtos copies
 * each record into a CategoryNode and hands the flat list to BuildTree. BuildTree attaches
 * children by matching each node's ParentId to an Id, starting from 0. BuildTreeFromDtos then puts
 * an extra node with Id 0 in front of the top level. Every property setter raises PropertyChanged
 * only when the value actually changes.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

internal sealed class CategoryNode : ViewModelBase
{
    private long id;

    private string name;

    private long parentId;

    private ObservableCollection<CategoryNode> dataNodes;

    public long Id
    {
        get
        {
            return id;
        }
        set
        {
            if (id != value)
            {
                id = value;
                RaisePropertyChanged((Expression<Func<long>>)(() => Id));
            }
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            if (name != value)
            {
                name = value;
                RaisePropertyChanged((Expression<Func<string>>)(() => Name));
            }
        }
    }

    public long ParentId
    {
        get
        {
            return parentId;
        }
        set
        {
            if (parentId != value)
            {
                parentId = value;
                RaisePropertyChanged((Expression<Func<long>>)(() => ParentId));
            }
        }
    }

    public ObservableCollection<CategoryNode> DataNodes
    {
        get
        {
            return dataNodes;
        }
        set
        {
            if (dataNodes != value)
            {
                dataNodes = value;
                RaisePropertyChanged((Expression<Func<ObservableCollection<CategoryNode>>>)(() => DataNodes));
            }
        }
    }

    /// <summary>
    /// Starts with an empty child collection, so leaves have a non-null, empty DataNodes; setting
    /// ParentId to 0 matches the field's default and raises nothing.
    /// </summary>
    public CategoryNode()
    {
        DataNodes = new ObservableCollection<CategoryNode>();
        ParentId = 0L;
    }

    /// <summary>
    /// Returns the nodes in n whose ParentId equals e, and replaces each one's DataNodes with a
    /// recursive call over the nodes not taken at this level. Example: A (Id 1, parent 0), B (Id 2,
    /// parent 1) and C (Id 3, parent 2) from e = 0 give A, with B under A and C under B. Nodes
    /// whose parent chain never reaches e are left out. Each call that recurses removes its matches
    /// from the pool it passes down, so the recursion ends.
    /// </summary>
    public static ObservableCollection<CategoryNode> BuildTree(long e, ObservableCollection<CategoryNode> n)
    {
        ObservableCollection<CategoryNode> dataIdentifiers = new ObservableCollection<CategoryNode>(Enumerable.ToList<CategoryNode>(Enumerable.Where<CategoryNode>((IEnumerable<CategoryNode>)n, (Func<CategoryNode, bool>)((CategoryNode node) => node.ParentId == e))));
        ObservableCollection<CategoryNode> otherIdentifiers = new ObservableCollection<CategoryNode>(Enumerable.ToList<CategoryNode>(Enumerable.Where<CategoryNode>((IEnumerable<CategoryNode>)n, (Func<CategoryNode, bool>)((CategoryNode node) => node.ParentId != e))));
        foreach (CategoryNode allDataIdentifier in dataIdentifiers)
        {
            allDataIdentifier.DataNodes = BuildTree(allDataIdentifier.Id, otherIdentifiers);
        }
        return dataIdentifiers;
    }

    public static ObservableCollection<CategoryNode> BuildTreeFromDtos(List<Category> e)
    {
        ObservableCollection<CategoryNode> observableCollection = new ObservableCollection<CategoryNode>();
        foreach (Category item in e)
        {
            CategoryNode node = new CategoryNode();
            node.Id = item.Id;
            node.Name = item.Name;
            node.ParentId = item.ParentId;
            CategoryNode item2 = node;
            observableCollection.Add(item2);
        }
        ObservableCollection<CategoryNode> result = BuildTree(0L, observableCollection);
        // The added node is a sibling placed first, not a parent of the top-level nodes, and it
        // has no children.
        CategoryNode rootNode = new CategoryNode();
        rootNode.Id = 0L;
        rootNode.Name = "所有商品";
        rootNode.ParentId = 0L;
        CategoryNode item3 = rootNode;
        result.Insert(0, item3);
        return result;
    }
}
