/*
 * Shows an indeterminate busy indicator: a ring whose arc grows clockwise from the top in 1% steps
 * on a 100 ms dispatcher timer and wraps back to empty. Start and Stop reset the value and toggle
 * visibility, and they may be called from any thread. Each tick rebuilds the arc geometry from the
 * control's Width and Height, so the control needs an explicit size.
 */
namespace PCSuiteControls;

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using PCSuiteCommons;
using System.Windows.Threading;

public partial class ProgressBarRadial : StyledUserControl {

    /// <summary>
    /// Write-only; the brush is applied straight to the arc stroke.
    /// </summary>
    public Brush ProgressColor { set => this.ProgressArc.Stroke = value; }

    public Brush BackgroundColor { set => this.BackgroundCircle.Stroke = value; }

    private double _Value;

    /// <summary>
    /// Ticks on the UI dispatcher, so Timer_Tick may touch visuals without marshalling.
    /// </summary>
    private DispatcherTimer _Timer;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgressBarRadial"/> class.
    /// </summary>
    public ProgressBarRadial() {
        this.InitializeComponent();
        // Hidden until Start, so an idle ring takes layout space but draws nothing.
        this.Visibility = Visibility.Hidden;

        this._Timer = new DispatcherTimer {
            Interval = TimeSpan.FromMilliseconds(100)
        };
        this._Timer.Tick += this.Timer_Tick;
    }

    /// <summary>
    /// Starts the progress bar.
    /// </summary>
    public void Start() {
        // Invoke is synchronous, so the ring is reset and visible before Start returns, even when
        // called from a worker thread.
        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
            this._Value = 0;
            this.UpdateProgress(0);
            this.Visibility = Visibility.Visible;
            this._Timer.Start();
        }));
    }

    /// <summary>
    /// Stops the progress bar.
    /// </summary>
    public void Stop() {
        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
            this._Timer.Stop();
            this._Value = 0;
            this.UpdateProgress(0);
            this.Visibility = Visibility.Hidden;
        }));
    }

    /// <summary>
    /// Timer tick event handler.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The event arguments.</param>
    private void Timer_Tick(object sender, EventArgs e) {
        // Wraps at 101, so the value runs 0..100 and then returns to 0; one lap is about 101
        // ticks, or roughly 10 seconds.
        this._Value = (this._Value + 1) % 101;
        this.UpdateProgress(this._Value);
    }

    /// <summary>
    /// Updates the progress bar to the specified percentage.
    /// </summary>
    /// <param name="percentage">Percentage to set the progress bar to.</param>
    private void UpdateProgress(double percentage) {
        if (percentage < 0) {
            percentage = 0;
        }
        if (percentage > 100) {
            percentage = 100;
        }

        // Converts the percentage to radians; for example, 25 gives 90 degrees, which is π/2.
        double angle = percentage * 360 / 100 * Math.PI / 180;
        Point startPoint = new(this.Width / 2, this.Height / 2);
        // Subtracting the stroke thickness keeps the arc inside the bounds; Width 100 with a
        // thickness of 10 gives a radius of 45.
        double radius = (this.Width - this.BackgroundCircle.StrokeThickness) / 2;
        Point endPointStart = new(startPoint.X, startPoint.Y - radius);
        // Angles are measured clockwise from 12 o'clock; at 25% with a centre of (50,50) and r=45,
        // the end is (95,50).
        Point endPointEnd = new(startPoint.X + (radius * Math.Sin(angle)), startPoint.Y - (radius * Math.Cos(angle)));

        // Past half a turn the arc must take the longer way round, or WPF would draw the short arc
        // between the same two points.
        bool isLargeArc = percentage > 50;

        PathFigure pathFigure = new() {
            StartPoint = endPointStart,
            Segments = {
                new ArcSegment {
                    Point = endPointEnd,
                    Size = new Size(radius, radius),
                    IsLargeArc = isLargeArc,
                    SweepDirection = SweepDirection.Clockwise
                }
            }
        };

        PathGeometry pathGeometry = new();
        pathGeometry.Figures.Add(pathFigure);

        this.ProgressArc.Data = pathGeometry;
    }

}
