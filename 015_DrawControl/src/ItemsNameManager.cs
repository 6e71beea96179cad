/*
 * Picks a block name that no other item in the same diagram uses. It appends _1, _2 and so on to
 * the default name until DoesItemNameExist reports no clash.
 */
using System.Linq;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Interfaces;
using DrawControl.Models.Diagrams;

namespace DrawControl
{
    public static class ItemsNameManager
    {
        #region Methods

        /// <summary>
        /// Finds a unique name for the given port.
        /// </summary>
        /// <param name="item">The port.</param>
        /// <returns>A unique name for the port.</returns>
        public static string FindUniqueName(IStructureDataHolder item, BaseDiagramM diagramM)
        {
            // The base name comes from the item's default name, not its current one.
            string baseName = item.SData.DefaultName;
            string uniqueName = baseName;
            int counter = 1; // Start numbering from 1

            // If a port does not have a port number or unique name, default will add a number right away. There might be two default ports, one Input and one Output with a the same name
            if (item is BasePortBlock || DoesItemNameExist(uniqueName, diagramM, item))
            {
                // Keep generating names with increasing numbers until a unique name is found
                while (true)
                {
                    // Port blocks always get a suffix even when the bare name is free. For
                    // example, with "In" and "In_1" taken, the result is "In_2".
                    uniqueName = string.Format("{0}_{1}", baseName, counter);
                    if (!DoesItemNameExist(uniqueName, diagramM, item))
                        break;
                    counter++;
                }
            }

            return uniqueName;
        }

        /// <summary>
        /// Checks if an item name exists in the diagram.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="diagramM">The diagram.</param>
        /// <returns></returns>
        public static bool DoesItemNameExist(string name, BaseDiagramM diagramM, IStructureDataHolder item)
        {
            // Looks at every IStructureDataHolder among diagramM.Items and compares names with
            // case-sensitive ==. The item itself is skipped by reference, so its current name
            // never counts as a clash.
            return diagramM.Items.OfType<IStructureDataHolder>().Any(port => port.SData.Name == name && !ReferenceEquals(port, item)); // Exclude the comparison with itself            
        }

        #endregion
    }
}
