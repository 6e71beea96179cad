/*
 * Single shared registry of link blocks for twelve schemes, one ToFromSchemeData per axis index
 * that SyvaZoAxisHelper.ToAxisIdx derives from the scheme's axis name. New blocks get their link
 * names through it, and deletions are passed on to the matching scheme. BackupState and
 * RestoreState let a caller take a snapshot of all schemes and roll back to it.
 */
using System;
using System.Collections.Generic;
using QualaTix;
using System.Windows;
using MindFusion.Diagramming.Wpf;
using DrawControl.Blocks;
using SyvaZo.Services;

namespace DrawControl.Services
{
    public class ToFromMngr
    {
        /// <summary>
        /// Lazy singleton; the private constructor makes Instance the only way to get one.
        /// </summary>
        private static readonly Lazy<ToFromMngr> _Lazy = new(() => new());
        public static ToFromMngr Instance => _Lazy.Value;

        private readonly List<ToFromSchemeData> _ToFromSchemeData = new();

        private List<ToFromSchemeData> _BackupToFromSchemeData;

        private ToFromMngr()
        {
            for (int idx = 0; idx < 12; idx++)
            {
                _ToFromSchemeData.Add(new ToFromSchemeData());
            }
        }

        public ToFromSchemeData GetSchemeData(string schemeAxis)
        {
            return _ToFromSchemeData[SyvaZoAxisHelper.ToAxisIdx(schemeAxis)];
        }


        /// <summary>
        /// In an empty scheme the block starts a new link named Link_1. Otherwise it joins the
        /// scheme's first link, and that name is returned.
        /// </summary>
        public string FindFirstLinkForFromBlock(string schemeAxis, FromBlock fromBlock)
        {
            ToFromSchemeData schemeData = GetSchemeData(schemeAxis);
            if (schemeData.IsEmpty())
            {
                return FindNewUniqueLinkName(schemeAxis, fromBlock);
            }

            string linkName = schemeData.GetFirstLinkName();
            schemeData.AddFromBlock(fromBlock, linkName);

            return linkName;
        }

        /// <summary>
        /// Picks the lowest free Link_N, starting at 1; for example, with Link_1 and Link_3 taken
        /// it returns Link_2. The block is stored in the new link and given its name. A block of
        /// neither kind produces a link with no blocks.
        /// </summary>
        public string FindNewUniqueLinkName(string schemeAxis, BaseBlock block)
        {
            string optionalLinkName = "Link";
            int suffix = 1;
            ToFromSchemeData schemeData = _ToFromSchemeData[SyvaZoAxisHelper.ToAxisIdx(schemeAxis)];

            string currOptionalName = $"{optionalLinkName}_{suffix}";
            while (schemeData.DoesLinkNameExist(currOptionalName))
            {
                suffix++;
                currOptionalName = $"{optionalLinkName}_{suffix}";
            }


            var newLinkData = new ToFromLinkData() { LinkName = currOptionalName };

            // Add the source block to the appropriate collection.
            if (block is ToBlock toBlock)
            {
                newLinkData.ToBlock = toBlock;
                toBlock.LinkName = newLinkData.LinkName;
            }
            else if (block is FromBlock fromBlock)
            {
                newLinkData.FromBlocks.Add(fromBlock);
                fromBlock.LinkName = newLinkData.LinkName;
            }
            schemeData.AddNewLink(newLinkData);
            return currOptionalName;
        }

        public void OnToBlockDeleted(ToBlock toBlock, string schemeAxis)
        {
            ToFromSchemeData schemeData = GetSchemeData(schemeAxis);
            schemeData.RemoveToBlock(toBlock);
        }

        public void OnFromBlockDeleted(FromBlock fromBlock, string schemeAxis)
        {
            ToFromSchemeData schemeData = GetSchemeData(schemeAxis);
            schemeData.RemoveFromBlock(fromBlock);
        }

        public void Reset()
        {
            _ToFromSchemeData.ForEach(sd => sd.Reset());
        }

        public void BackupState()
        {
            // Copies each scheme's link lists, but the block objects themselves are shared, not
            // copied.
            _BackupToFromSchemeData = new List<ToFromSchemeData>();
            for (int idx = 0; idx < 12; idx++)
            {
                _BackupToFromSchemeData.Add(new ToFromSchemeData(_ToFromSchemeData[idx]));
            }
        }

        /// <summary>
        /// Restores copies of the backup and then discards it, so each backup can be restored only
        /// once. Without a backup nothing changes.
        /// </summary>
        public void RestoreState()
        {
            if (_BackupToFromSchemeData == null)
                return;    // Do nothing

            for (int idx = 0; idx < 12; idx++)
            {
                _ToFromSchemeData[idx] = new ToFromSchemeData(_BackupToFromSchemeData[idx]);
            }
            _BackupToFromSchemeData = null;
        }
    }
}
