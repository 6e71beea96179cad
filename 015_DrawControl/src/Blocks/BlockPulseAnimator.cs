/*
 * Makes shape nodes pulse: the stroke thickness, the stroke color (toward green) and a drop-shadow
 * glow rise and fall together about 1.6 times per second. Start saves the node's stroke, thickness
 * and effect, installs a working SolidColorBrush and a DropShadowEffect, and registers the node;
 * one shared DispatcherTimer then animates every registered node on each tick. Stop restores the
 * saved values and unregisters the node, and the timer stops once no node is left.
 */
using MindFusion.Diagramming.Wpf;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace DrawControl.Blocks
{
    public static class BlockPulseAnimator
    {
        // Color and rate of the pulse
        private static readonly Color Accent = Colors.Green;
        private const double SpeedHz = 1.6;
        private const double Amplitude = 3.0; // max stroke growth

        /// <summary>
        /// Holds the saved original look of one node plus the brush and shadow the timer animates;
        /// Phase accumulates in radians.
        /// </summary>
        private sealed class State
        {
            public double BaseThickness;
            public Brush BaseStroke;        // original stroke (may be brush or null)
            public Effect BaseEffect;

            public SolidColorBrush WorkingStroke;  // cloned brush we animate
            public DropShadowEffect Shadow;         // drop shadow
            public double Phase;
        }

        // nodes currently receiving a pulse 
        private static readonly Dictionary<ShapeNode, State> _States = new Dictionary<ShapeNode, State>();

        // update (global timer)
        private static readonly DispatcherTimer _Timer = new DispatcherTimer { Interval = System.TimeSpan.FromMilliseconds(16) }; // ~60 FPS
        /// <summary>
        /// Measures the time between ticks; it is restarted on each tick and when the timer starts,
        /// so idle time is not counted.
        /// </summary>
        private static readonly Stopwatch _Clock = Stopwatch.StartNew();

        static BlockPulseAnimator()
        {
            _Timer.Tick += (_, __) =>
            {
                if (_States.Count == 0)
                {
                    _Timer.Stop();
                    return;
                }

                // delta time in seconds
                double dt = System.Math.Min(0.05, _Clock.Elapsed.TotalSeconds);
                // The delta is capped at 0.05 s so a late tick does not jump the phase; at 16 ms
                // the phase advances by about 0.016 × 1.6 × 2π ≈ 0.16 rad.
                _Clock.Restart();

                foreach (var kv in _States)
                {
                    var node = kv.Key;
                    var s = kv.Value;

                    s.Phase += dt * SpeedHz * System.Math.PI * 2.0;

                    // sine blink
                    double t = 0.5 * (System.Math.Sin(s.Phase) + 1.0);   // 0..1

                    // Thickness swings between base + 1.05 and base + 3.0 as t goes from 0 to 1.
                    node.StrokeThickness = s.BaseThickness + Amplitude * (0.35 + 0.65 * t);

                    // The color changes only when the original stroke was a SolidColorBrush, and
                    // is then blended 25 to 90 % toward the accent.
                    if (s.WorkingStroke != null)
                    {
                        var baseSC = s.BaseStroke as SolidColorBrush;
                        if (baseSC != null)
                        {
                            double k = 0.25 + 0.65 * t; // 25..90 %
                            s.WorkingStroke.Color = Lerp(baseSC.Color, Accent, k);
                        }
                    }

                    // Glow
                    s.Shadow.BlurRadius = 18.0 + 14.0 * t;
                    // Blur ranges over 18 to 32 and opacity over 0.35 to 0.80 as t goes from 0 to
                    // 1.
                    s.Shadow.Opacity = 0.35 + 0.45 * t;
                }
            };
        }

        /// <summary>
        /// A second Start on a pulsing node is ignored, so the first saved state is kept; an
        /// existing DropShadowEffect on the node is copied and the copy recoloured and animated.
        /// </summary>
        public static void Start(ShapeNode node)
        {
            if (node == null || _States.ContainsKey(node)) return; // already glowing

            // Save base state
            var baseEffect = node.Effect;
            var baseStroke = node.Stroke?.Clone();

            // Ensure shape has SolidColorBrush stroke 
            var sc = (node.Stroke as SolidColorBrush)?.Clone();
            if (sc == null)
            {
                sc = new SolidColorBrush((baseStroke as SolidColorBrush)?.Color ?? Colors.Black);
            }
            var working = sc;
            // The cloned brush becomes the node's stroke, so animating its Color leaves the saved
            // original brush untouched.
            node.Stroke = working;

            // Attach shadow
            var drop = (node.Effect as DropShadowEffect)?.Clone() ?? new DropShadowEffect { Color = Accent, ShadowDepth = 0 };
            drop.Color = Accent;
            node.Effect = drop;

            _States[node] = new State
            {
                BaseThickness = node.StrokeThickness,
                BaseStroke = baseStroke,
                BaseEffect = baseEffect,
                WorkingStroke = working,
                Shadow = drop,
                Phase = 0.0
            };

            if (!_Timer.IsEnabled)
            {
                _Clock.Restart();
                _Timer.Start();
            }
        }

        /// <summary>
        /// Ignores nodes that are not pulsing; otherwise restores the thickness, stroke and effect
        /// from the saved state.
        /// </summary>
        public static void Stop(ShapeNode node)
        {
            if (node == null || !_States.TryGetValue(node, out var s)) return;

            node.StrokeThickness = s.BaseThickness;
            node.Stroke = s.BaseStroke;
            node.Effect = s.BaseEffect;

            _States.Remove(node);

            if (_States.Count == 0)
            {
                _Timer.Stop();
            }
        }

        /// <summary>
        /// Blends channel by channel with t clamped to 0..1 and fractions truncated; black to green
        /// at 0.5 gives G = 128 × 0.5 = 64.
        /// </summary>
        private static Color Lerp(Color a, Color b, double t)
        {
            t = t < 0 ? 0 : (t > 1 ? 1 : t);
            return Color.FromArgb(
                (byte)(a.A + (b.A - a.A) * t),
                (byte)(a.R + (b.R - a.R) * t),
                (byte)(a.G + (b.G - a.G) * t),
                (byte)(a.B + (b.B - a.B) * t));
        }
    }
}
