/*
 * The right-click menus of the diagram views. ShowContextMenu builds the menu from the current
 * selection each time it opens: on a node or a selected link it offers the actions that fit the
 * selection (copy, flip, align, watch, output values, font, saving a subsystem), on the empty
 * diagram paste, undo/redo and what the derived manager adds. Every action is a BaseDiagramM
 * method; the checks come from the same model.
 */
using System;
using System.Windows.Controls;
using DrawControl.Blocks;
using DrawControl.Blocks.Subsystem;
using DrawControl.Models.Diagrams;
using DrawControl.Views.Diagrams;
using QualaTix;

namespace DrawControl.DiagramContextMenu
{
    /// <summary>
    /// Builds a new ContextMenu on every call and does not keep it; derived managers change the
    /// items by overriding AddNodeItems or AddDiagramItems.
    /// </summary>
    public class BaseContextMenuManager
    {
        protected BaseDiagramV DiagramV { get; }
        protected BaseDiagramM DiagramM => DiagramV.DiagramM;

        public BaseContextMenuManager(BaseDiagramV diagramV)
        {
            DiagramV = diagramV;
        }

        public void ShowContextMenu(bool isNode)
        {
            var menu = new ContextMenu { PlacementTarget = DiagramV };
            if (isNode)
                AddNodeItems(menu);
            else
                AddDiagramItems(menu);

            // The menu opens only when at least one item was added, so a right click where nothing
            // applies shows no empty menu.
            if (menu.Items.Count > 0)
                menu.IsOpen = true;
        }

        protected virtual void AddNodeItems(ContextMenu menu)
        {
            var m = DiagramM;
            // This case returns early, so the three watch items never appear together with the
            // node items below.
            if (m.IsOnlyOneLinkFromBlockOfTypeIsSelected<NormalBlock>())
            {
                Add(menu, "Add to Watch 1", m.AddToWatch1);
                Add(menu, "Add to Watch 2", m.AddToWatch2);
                Add(menu, "Add to Watch 3", m.AddToWatch3);
                return;
            }

            // With no nodes in the selection nothing is added, and ShowContextMenu then leaves the
            // menu closed.
            if (!m.IsSelectionContainsNodes())
                return;

            Add(menu, Local.Menu_Copy, m.Copy);
            Add(menu, "Flip", m.FlipSelected);
            // Alignment is offered only with at least two selected nodes and a recorded last
            // right-clicked node.
            if (m.Selection.Nodes.Count > 1 && m.LastNodeRightClicked != null)
            {
                Add(menu, "Align horizontally", m.AlignHorizontally);
                Add(menu, "Align vertically", m.AlignVertically);
            }
            if (m.IsSelectionNodesOnlyOfType<NormalBlock>())
            {
                Add(menu, "Show output values", m.SetShowOutputValuesOfSelected);
                Add(menu, "Hide output values", m.SetHideOutputValuesOfSelected);
            }
            if (m.IsSingleSelectedStatusBlock())
            {
                // Each status-block item depends on its own hook in ParentH, and a null ParentH
                // hides all three through the null-conditional.
                if (m.ParentH?.AddToFloatingChart != null)
                    Add(menu, "Add to chart", () => m.AddToChart(0));
                if (m.ParentH?.AddToFloatingGraphicStatus != null)
                    Add(menu, "Add to graphic status", () => m.AddToFloatingGraphicStatus(0));
                if (m.ParentH?.SetTrigger != null)
                    Add(menu, "Set as recording trigger", m.SetAsTriggerForDR);
            }
            if (m.IsSelectionNodesOnlyOfType<DCTextBlock>())
                Add(menu, "Font settings...", m.ShowFontSettingsWindow);
            if (m.IsMouseOnSelectedBlockType<SubsystemBlock>())
                Add(menu, "Save subsystem...", m.SaveSelectedSubsystem);
        }

        protected virtual void AddDiagramItems(ContextMenu menu)
        {
            var m = DiagramM;
            // Paste is always added, while undo and redo are added together under a single
            // CanUndoRedo check.
            Add(menu, Local.Menu_Paste, m.TryPaste);
            if (m.CanUndoRedo())
            {
                Add(menu, "Undo", m.Undo);
                Add(menu, "Redo", m.Redo);
            }
        }

        /// <summary>
        /// The action runs only when the item is clicked, so closures such as () =&gt;
        /// m.AddToChart(0) run at click time rather than while the menu is built.
        /// </summary>
        protected static void Add(ContextMenu menu, string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            menu.Items.Add(item);
        }
    }

    public class SubsystemContextMenuManager : BaseContextMenuManager
    {
        public SubsystemContextMenuManager(BaseDiagramV diagramV) : base(diagramV) { }

        /// <summary>
        /// The base paste and undo items come first, and the import item is appended after them.
        /// </summary>
        protected override void AddDiagramItems(ContextMenu menu)
        {
            base.AddDiagramItems(menu);
            Add(menu, "Import subsystem...", DiagramM.ImportSubsystemFromContextMenu);
        }
    }

    /// <summary>
    /// Nothing is overridden here, so this manager builds the same menus as the base class.
    /// </summary>
    public class StateMachineContextMenuManager : BaseContextMenuManager
    {
        public StateMachineContextMenuManager(BaseDiagramV diagramV) : base(diagramV) { }
    }
}
