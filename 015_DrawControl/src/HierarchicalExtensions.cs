/*
 * Walks nested diagrams: every IHierarchical item whose DiagramM is set counts as a child diagram.
 * GetAllDescendantDiagramsM collects the starting diagram and then each nested one depth-first,
 * and the item queries gather items of a type from that list, with or without each item's parent
 * diagram.
 */
using System.Collections.Generic;
using System.Linq;
using DrawControl.Models.Diagrams;
using DrawControl.Interfaces;

namespace DrawControl;

public static class HierarchicalExtensions
{
    public static IEnumerable<T> GetAllLocalItemsOfType<T>(this IHierarchical item, bool selectionOnly)
    {
        // Searches only the item's own diagram, not nested ones.
        return item.DiagramM.GetAllDiagramItemsOfType<T>(selectionOnly);
    }

    /// <summary>
    /// Iterates through all macro diagrams (Items of type IHierarchical that their Diagram is not null)
    /// and yields all items of type T recursively.
    /// Returns tuples containing the item and its parent diagram.
    /// </summary>
    public static IEnumerable<(T Item, BaseDiagramM Parent)> GetAllDescendantItemsOfTypeWithParent<T>(this IHierarchical item)
    {
        // Deferred: the diagrams are collected only when enumeration starts. Each item is paired
        // with the diagram that directly holds it.
        foreach (var diagram in GetAllDescendantDiagramsM(item))
        {
            foreach (var diagramItem in diagram.GetAllDiagramItemsOfType<T>(false))
                yield return (diagramItem, diagram);
        }
    }

    /// <summary>
    /// Iterates through all macro diagrams (Items of type IHierarchical that their Diagram is not null)
    /// and yields all items of type T recursively.
    /// </summary>
    public static IEnumerable<T> GetAllDescendantItemsOfType<T>(this IHierarchical item)
    {
        var descendants = GetAllDescendantDiagramsM(item);
        return descendants.SelectMany(dm => dm.GetAllDiagramItemsOfType<T>(false));
    }

    /// <summary>
    /// Gets all descendant diagrams recursively.
    /// </summary>
    /// <param name="item">The parent IHierarchical item.</param>
    /// <returns>An enumerable collection of all descendant BaseDiagramM objects.</returns>
    public static IEnumerable<BaseDiagramM> GetAllDescendantDiagramsM(this IHierarchical item)
    {
        var result = new List<BaseDiagramM>();
        // The starting item's own diagram is first in the result, followed by its descendants.
        CollectDescendantsDiagramsM(item.DiagramM, result);
        return result;
    }

    private static void CollectDescendantsDiagramsM(BaseDiagramM diagram, List<BaseDiagramM> result)
    {
        // Added before recursing, so a parent diagram always comes before its nested diagrams.
        result.Add(diagram);

        foreach (var macroBlock in diagram.GetAllDiagramItemsOfType<IHierarchical>(false))
        {
            // Items of the hierarchical type without a diagram are skipped, which ends the
            // recursion.
            if (macroBlock.DiagramM == null)
                continue;

            CollectDescendantsDiagramsM(macroBlock.DiagramM, result);
        }
    }
}
