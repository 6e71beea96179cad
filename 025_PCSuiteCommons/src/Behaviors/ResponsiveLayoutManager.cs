/*
 * Picks one named layout mode from a container's actual width and height, and raises ModeChanged
 * when that choice changes. Modes are registered in order through chained AddMode and SetDefault
 * calls. Attach then hooks the container's SizeChanged, so each resize runs Evaluate, which asks
 * Resolve for a mode. CurrentMode holds the last chosen mode and starts null, so the first change
 * reports a null old mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PCSuiteCommons.Behaviors
{
    /// <summary>
    /// Centralized responsive layout manager. Selects a named layout mode
    /// based on container dimensions.
    /// 
    /// Usage:
    ///   var layout = new ResponsiveLayoutManager()
    ///       .AddMode("Compact", (w, h) => w < 500)
    ///       .AddMode("Expanded", (w, h) => w >= 500)
    ///       .SetDefault("Expanded");
    ///   layout.Attach(containerElement);
    ///   layout.ModeChanged += (oldMode, newMode) => { ... };
    /// </summary>
    public class ResponsiveLayoutManager
    {
        public const string Compact = "Compact";
        public const string Expanded = "Expanded";
        public const string WideTall = "WideTall";
        public const string WideShort = "WideShort";
        public const string NarrowTall = "NarrowTall";

        /// <summary>
        /// Kept in insertion order because Resolve returns the first entry whose predicate is true:
        /// if Compact (w &lt; 500) is added before Expanded (w &gt;= 500), a 400-wide container
        /// yields Compact.
        /// </summary>
        private readonly List<(string name, Func<double, double, bool> predicate)> _modes = new List<(string name, Func<double, double, bool> predicate)>();
        private string _defaultMode;
        private string _currentMode;
        private FrameworkElement _target;

        public string CurrentMode => _currentMode;
        public event Action<string, string> ModeChanged;

        /// <summary>Add a named breakpoint mode with a predicate receiving (width, height).</summary>
        public ResponsiveLayoutManager AddMode(string name, Func<double, double, bool> predicate)
        {
            _modes.Add((name, predicate));
            // The first added mode becomes the fallback until SetDefault names another; with no
            // modes and no SetDefault call, the fallback stays null.
            if (_defaultMode == null) _defaultMode = name;
            return this;
        }

        /// <summary>Set the fallback mode when no predicate matches.</summary>
        public ResponsiveLayoutManager SetDefault(string name)
        {
            _defaultMode = name;
            return this;
        }

        /// <summary>Attach to a container element. Evaluates whenever its size changes.</summary>
        public void Attach(FrameworkElement element)
        {
            _target = element;
            _target.SizeChanged += OnSizeChanged;
            // Evaluates at once only when the element is already laid out with a width; otherwise
            // the first SizeChanged supplies the initial mode.
            if (_target.IsLoaded && _target.ActualWidth > 0)
                Evaluate();
        }

        public void Detach()
        {
            if (_target != null)
            {
                _target.SizeChanged -= OnSizeChanged;
                _target = null;
            }
        }

        /// <summary>Force re-evaluation from current container size.</summary>
        public void ForceEvaluate()
        {
            // Unlike Evaluate, this raises ModeChanged even when the mode is unchanged, so
            // handlers run again with equal old and new values.
            if (_target == null) return;
            var newMode = Resolve(_target.ActualWidth, _target.ActualHeight);
            var oldMode = _currentMode;
            _currentMode = newMode;
            ModeChanged?.Invoke(oldMode, newMode);
        }

        /// <summary>Re-evaluate layout mode based on current container size.
        /// Call this when the parent container size changes.</summary>
        public void Evaluate()
        {
            if (_target == null) return;
            var newMode = Resolve(_target.ActualWidth, _target.ActualHeight);
            // Returning on an unchanged result limits ModeChanged to real transitions, since
            // SizeChanged fires on every resize.
            if (newMode == _currentMode) return;
            var oldMode = _currentMode;
            _currentMode = newMode;
            ModeChanged?.Invoke(oldMode, newMode);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Evaluate();
        }

        private string Resolve(double width, double height)
        {
            // A NaN size keeps the current mode, or the fallback before any mode has been chosen.
            if (double.IsNaN(width) || double.IsNaN(height))
                return _currentMode ?? _defaultMode;

            foreach (var (name, predicate) in _modes)
            {
                if (predicate(width, height))
                    return name;
            }
            return _defaultMode;
        }
    }
}
