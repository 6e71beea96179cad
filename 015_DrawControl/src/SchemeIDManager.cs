/*
 * Hands out and tracks unique block IDs for one scheme, in the range 1 to MaxID. IDs are taken by
 * GetNextAvailableID or loaded by UpdateAfterReadingFile, and they are returned by ReleaseID or
 * Reset. MaxID comes from the connected controller, or is 50 when offline, so the range can change
 * between calls. Each allocation checks how full the scheme is and may raise a capacity warning.
 */
using SyvaZo;
using DrawControl.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrawControl
{
    public class SchemeIDManager
    {
        #region Public Properties
        /// <summary>
        /// Called with a warning item once an allocation pushes usage above 80%.
        /// </summary>
        public Action<DrawControl.DCInfoRegion.LogItem> BlocksCapacityWarning { get; set; }
        public int MaxID
        {
            // Re-evaluated on every read, so connecting to or disconnecting from the controller
            // changes the limit immediately.
            get => GetMaxID();
        }

        #endregion

        #region Private Fields
        private HashSet<int> UsedIDs = new HashSet<int>();
        #endregion

        #region Constructors
        public SchemeIDManager()
        {
        }

        public SchemeIDManager(SchemeIDManager other)
        {
            // Copies the IDs into a new set, so later changes to either manager do not affect the
            // other.
            foreach (var id in other.UsedIDs)
                UsedIDs.Add(id);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the next available ID for the scheme
        /// </summary>
        /// <returns></returns>
        public int? GetNextAvailableID()
        {
            // Returns the lowest free ID: with 1, 2 and 4 used it returns 3 and marks it as used.
            // A null result means every ID up to MaxID is taken.
            for (int i = 1; i <= MaxID; i++)
            {
                if (!UsedIDs.Contains(i))
                {
                    UsedIDs.Add(i);
                    CheckUsagePercentage();
                    return i;
                }
            }
            return null; // No available IDs since all are used
        }

        /// <summary>
        /// Checks if a specific ID is already used.
        /// </summary>
        /// <param name="id">ID to check</param>
        /// <returns>True if the ID is used, false otherwise.</returns>
        public bool IsIDUsed(int id, IActionDataHolder askingItem)
        {
            // The asking item's own current ID is treated as free, so an item can keep the ID it
            // already has.
            if (askingItem.AData.ID == id)
                return false;

            return UsedIDs.Contains(id);
        }

        public bool ReleaseID(int id)
        {
            return UsedIDs.Remove(id);
        }

        public int GetMaxNumOfIDs()
        {
            return MaxID;
        }

        public int GetNumOfIDsUsed()
        {
            return UsedIDs.Count;
        }

        /// <summary>
        /// Provides a collection of all available IDs.
        /// </summary>
        /// <param name="reverse">If true, the IDs will be returned in reverse order.</param>
        /// <returns>A list of available IDs.</returns>
        public List<int> GetAvailableIDs(bool reverse, IActionDataHolder askingItem = null)
        {
            // The asking item's own ID is appended after the free IDs, so the list is no longer in
            // order when one is given.
            var availableIDs = Enumerable.Range(1, GetMaxID()).Where(id => !UsedIDs.Contains(id)).ToList(); if (askingItem != null)
                availableIDs.Add(askingItem.AData.ID);

            if (reverse)
            {
                availableIDs.Reverse();
            }
            return availableIDs;
        }

        public int GetAmountOfFreeIDs()
        {
            // Can be negative when more IDs are held than the current MaxID allows, for example
            // after the limit drops.
            return MaxID - UsedIDs.Count;
        }

        /// <summary>
        /// Resets the ID manager, clearing the UsedIDs set
        /// </summary>
        public void Reset()
        {
            UsedIDs.Clear();
        }

        /// <summary>
        /// Update the list with the used blocks Id after reading a file
        /// </summary>
        /// <param name="IDs"></param>
        public void UpdateAfterReadingFile(List<int> IDs)
        {
            // Adds to the IDs already held; a duplicate ID is stored once, and Reset must be
            // called first to replace the set.
            foreach (var id in IDs)
                UsedIDs.Add(id);
        }
        #endregion


        private int GetMaxID()
        {
            if (CommAPIWrapper.Instance.IsConnected)
                return CommAPIWrapper.IdentityContainer.DrawMaxBlocksPerScheme;

            return 50;
        }

        private void CheckUsagePercentage()
        {
            // With 41 of 50 IDs used, percent is 82 and a warning is raised; with 40 used it is
            // exactly 80 and none is raised.
            double percent = ((double)UsedIDs.Count / MaxID) * 100;
            if (percent > 80)
            {
                var logItem = new DrawControl.DCInfoRegion.LogItem(DrawControl.DCInfoRegion.LogItemType.Warning, $"Scheme at {(int)percent}% of allowed {MaxID} blocks");
                BlocksCapacityWarning?.Invoke(logItem);
            }
        }
    }
}
