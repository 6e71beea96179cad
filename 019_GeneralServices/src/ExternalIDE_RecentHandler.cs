/*
 * Keeps a shared, newest-first list of up to five external project paths. The list is loaded once
 * from the IDE_ExternalRecentProjects setting as a semicolon-separated string and written back in
 * that form whenever AddRecent changes it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GeneralServices
{
    public class ExternalIDE_RecentHandler
    {
        private static ExternalIDE_RecentHandler _Instance;

        public static ExternalIDE_RecentHandler Instance
        {
            get { return _Instance ?? (_Instance = new ExternalIDE_RecentHandler()); }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored list.
        /// </summary>
        public List<string> ExternalRecentList => new List<string>(_ExternalRecentList);

        private readonly List<string> _ExternalRecentList = new List<string>();
        private const int _MaxNumOfEntries = 5;

        private ExternalIDE_RecentHandler()
        {
            string[] recentList = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("IDE_ExternalRecentProjects", "").Split(';');
            // The limit counts stored entries examined, not entries kept, so paths that no longer
            // exist leave fewer than five.
            for (int i = 0; i < recentList.Length && i < _MaxNumOfEntries; i++)
            {
                if (File.Exists(recentList[i]))
                {
                    _ExternalRecentList.Add(recentList[i]);
                }
            }
        }

        public void AddRecent(string projectFile)
        {
            // A path that is already listed is neither moved to the front nor saved again.
            if (_ExternalRecentList.Contains(projectFile))
            {
                return;
            }

            _ExternalRecentList.Insert(0, projectFile);

            // Inserting into a full list of five gives a count of six, and index 5 then holds the
            // oldest entry, which is dropped.
            if (_ExternalRecentList.Count > _MaxNumOfEntries)
            {
                _ExternalRecentList.RemoveAt(_MaxNumOfEntries);
            }

            string recentList = _ExternalRecentList.Aggregate("", (current, recent) => current + recent + ";");
            recentList = recentList.TrimEnd(';');
            SettingsHandler.Instance.SetSettingsData("IDE_ExternalRecentProjects", recentList);
        }
    }
}
