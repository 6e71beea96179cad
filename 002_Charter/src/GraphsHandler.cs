/*
 * Keeps one lazily created registry that maps a host element's name to its GraphData. Entries are
 * added or replaced by name, and a name can be found again from its data; replacing an entry
 * disposes the old data first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Charter
{
    public class GraphsHandler
    {
        private static GraphsHandler _Instance;
        public static GraphsHandler Instance => _Instance ?? (_Instance = new GraphsHandler());

        private readonly Dictionary<string, GraphData> _GraphParentToGraphData = new Dictionary<string, GraphData>();

        private GraphsHandler ()
        {
        }

        /// <summary>
        /// An existing key goes through SafeSet, so its old data is disposed before being replaced.
        /// A new key is simply added.
        /// </summary>
        public void AddOrUpdate(string key, GraphData value)
        {
            if (_GraphParentToGraphData.ContainsKey(key))
            {
                SafeSet(key, value);
                return;
            }

            _GraphParentToGraphData.Add(key, value);
        }

        public bool Contains(string key)
        {
            return _GraphParentToGraphData.ContainsKey(key);
        }

        public string GetKey(GraphData gd)
        {
            // The object casts force a reference comparison. It scans in enumeration order and
            // returns null when nothing matches.
            return _GraphParentToGraphData.FirstOrDefault(d => (object)d.Value == (object)gd).Key;
        }

        public GraphData this[string key]
        {
            get
            {
                if (key != null && _GraphParentToGraphData.ContainsKey(key))
                    return _GraphParentToGraphData[key];

                return null;
            }

            set
            {
                // Unknown or null keys are ignored here, so the indexer never adds an entry.
                if (key != null && _GraphParentToGraphData.ContainsKey(key))
                    SafeSet(key, value);
            }
        }

        /// <summary>
        /// The graph of the design tool.
        /// </summary>
        public GraphData DesignGraph => this[ChartData.DesignGP];

        public int Count => _GraphParentToGraphData.Count;

        private void SafeSet (string key, GraphData value)
        {
            // Callers must have checked that the key exists, or this read throws
            // KeyNotFoundException.
            var old = _GraphParentToGraphData[key];
            if ((object)old != null && (object)old != (object)value)
                old.Dispose();
            _GraphParentToGraphData[key] = value;
        }
    }
}
