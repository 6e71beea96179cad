/*
 * Holds the links of one scheme, keyed by link name, each pairing one ToBlock with any number of
 * FromBlocks. Adding a block sets its LinkName and then joins or creates the link. Removing a
 * block drops the link only once it has neither kind of block left. TryValidate then requires
 * every used link to have both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrawControl.Blocks;
using MSG = QualaTix.Local;

namespace DrawControl.Services
{
    public class ToFromSchemeData
    {
        /// <summary>
        /// Link Name --> ToFromLinkData
        /// </summary>
        private readonly Dictionary<string, ToFromLinkData> _ExistingLinks = new();

        public ToFromSchemeData() { }

        /// <summary>
        /// Copies each link's data into a new ToFromLinkData, so the copy's block lists are
        /// separate from the source's.
        /// </summary>
        public ToFromSchemeData(ToFromSchemeData other)
        {
            foreach (var key in other._ExistingLinks.Keys)
            {
                _ExistingLinks.Add(key, new ToFromLinkData(other._ExistingLinks[key]));
            }
        }

        public ToFromLinkData GetLinkData(string linkName)
        {
            if (_ExistingLinks.ContainsKey(linkName))
                return _ExistingLinks[linkName];

            return null;
        }

        /// <summary>
        /// Throws when the name is already in use, as Dictionary.Add does, so callers check
        /// DoesLinkNameExist first.
        /// </summary>
        public void AddNewLink(ToFromLinkData newLinkData)
        {
            _ExistingLinks.Add(newLinkData.LinkName, newLinkData);
        }

        /// <summary>
        /// Looks up the link by the block's current LinkName, so that name must not have changed
        /// since the block was added.
        /// </summary>
        public void RemoveToBlock(ToBlock toBlock)
        {
            if (_ExistingLinks.ContainsKey(toBlock.LinkName))
            {
                var existingLinkData = _ExistingLinks[toBlock.LinkName];
                existingLinkData.ToBlock = null;
                if (existingLinkData.FromBlocks.Count == 0)
                    _ExistingLinks.Remove(toBlock.LinkName);
            }
        }

        public void RemoveFromBlock(FromBlock fromBlock)
        {
            if (_ExistingLinks.ContainsKey(fromBlock.LinkName))
            {
                var existingLinkData = _ExistingLinks[fromBlock.LinkName];
                existingLinkData.FromBlocks.Remove(fromBlock);
                if (existingLinkData.FromBlocks.Count == 0 && existingLinkData.ToBlock == null)
                    _ExistingLinks.Remove(fromBlock.LinkName);
            }
        }

        public void AddFromBlock(FromBlock fromBlock, string linkName)
        {
            fromBlock.LinkName = linkName;
            if (DoesLinkNameExist(linkName))
                GetLinkData(linkName).FromBlocks.Add(fromBlock);
            else
                AddNewLink(new ToFromLinkData(linkName, fromBlock));
        }

        /// <summary>
        /// Replaces any ToBlock the link already had, since a link holds only one.
        /// </summary>
        public void AddToBlock(ToBlock toBlock, string linkName)
        {
            toBlock.LinkName = linkName;
            if (DoesLinkNameExist(linkName))
                GetLinkData(linkName).ToBlock = toBlock;
            else
                AddNewLink(new ToFromLinkData(linkName, toBlock));
        }

        public bool DoesLinkNameExist(string currOptionalName)
        {
            return _ExistingLinks.ContainsKey(currOptionalName);
        }

        public bool IsEmpty()
        {
            return _ExistingLinks.Count == 0;
        }

        /// <summary>
        /// Returns the first key in the dictionary's enumeration, or an empty name when there are
        /// no links.
        /// </summary>
        public string GetFirstLinkName()
        {
            if (!IsEmpty())
                return _ExistingLinks.Keys.First();

            return "";
        }

        public void Reset()
        {
            _ExistingLinks.Clear();
        }

        /// <summary>
        /// Throws on the first link that has FromBlocks but no ToBlock, or the reverse, with a
        /// localized message naming the link. Links with neither kind of block are accepted.
        /// </summary>
        public void TryValidate()
        {
            foreach (var currLinkData in _ExistingLinks.Values)
            {
                var linkName = currLinkData.LinkName;
                if (currLinkData.FromBlocks.Count == 0 && currLinkData.ToBlock == null)
                    continue;   // not a structure error but intentionally not connected

                if (currLinkData.FromBlocks.Count == 0)
                    throw new Exception(QualaTix.Local.Format(MSG.ToFromSchemeData_NoMatchingFromBlock, linkName));

                if (currLinkData.ToBlock == null)
                    throw new Exception(QualaTix.Local.Format(MSG.ToFromSchemeData_NoMatchingToBlock, linkName));
            }
        }
    }
}
