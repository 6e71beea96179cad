/*
 * Pairs a major and a minor line marker on one GraphPane and forwards mouse, zoom, clear, redraw
 * and positioning calls to both of them. Mouse events go to the major marker first and reach the
 * minor marker only when the major one does not handle them. When a mouse move is handled or
 * positions are reset, it raises MarkersDeltaChanged with both locations, each marker's curve
 * cross points and the signed distance between the markers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZedGraph
{
    public class Markers
    {
        protected LineMarker _MajorMarker;
        protected LineMarker _MinorMarker;

        public double MajorX
        {
            get
            {
                return _MajorMarker.X;
            }
            set
            {
                _MajorMarker.X = value;
            }
        }
        public double MajorY
        {
            get
            {
                return _MajorMarker.Y;
            }
            set
            {
                _MajorMarker.Y = value;
            }
        }
        public double MinorX
        {
            get
            {
                return _MinorMarker.X;
            }
            set
            {
                _MinorMarker.X = value;
            }
        }
        public double MinorY
        {
            get
            {
                return _MinorMarker.Y;
            }
            set
            {
                _MinorMarker.Y = value;
            }
        }

        /// <summary>
        /// Orientation is read from this value only in the constructors, so setting Type later does
        /// not turn existing markers.
        /// </summary>
        public MarkersTypes Type { set; get; }

        public event MarkersDeltaChangedEvent MarkersDeltaChanged;
        public Markers(GraphPane pane, MarkersTypes selectedMarker)
        {
            this.Type = selectedMarker;

            // Any type other than Vertical gives horizontal markers.
            bool isVertical = selectedMarker == MarkersTypes.Vertical ? true : false;

            // Both markers get the same orientation; the major passes true as its first argument
            // and the minor passes false.
            _MajorMarker = new LineMarker(true, isVertical, pane);
            _MinorMarker = new LineMarker(false, isVertical, pane);
        }
        public Markers(GraphPane pane,  MarkersTypes selectedMarker, 
                       double xMajor, double yMajor,
                       double xMinor, double yMinor)
        {
            this.Type = selectedMarker;

            bool isVertical = selectedMarker == MarkersTypes.Vertical ? true : false;

            _MajorMarker = new LineMarker(true, isVertical, pane, xMajor, yMajor);
            _MinorMarker = new LineMarker(false, isVertical, pane, xMinor, yMinor);
        }
        /// <summary>
        /// Returns true if either marker handled the release; the minor marker is asked only if the
        /// major one returned false.
        /// </summary>
        public bool Marker_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            bool res = _MajorMarker.Marker_MouseUpEvent(sender, e);
            if (!res)
                res = _MinorMarker.Marker_MouseUpEvent(sender, e);

            return res;
        }
        public bool Marker_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            bool res = _MajorMarker.Marker_MouseDownEvent(sender, e);
            if (!res)
                res = _MinorMarker.Marker_MouseDownEvent(sender, e);

            return res;
        }
        /// <summary>
        /// isMouseOver is ORed with the minor result only when the major did not handle the move;
        /// otherwise it is the major marker's value alone. A handled move notifies
        /// MarkersDeltaChanged subscribers.
        /// </summary>
        public bool Marker_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e, out bool isMouseOver)
        {

            bool res = _MajorMarker.Marker_MouseMoveEvent(sender, e, out isMouseOver);
            if (!res)
            {
                bool isMouseOver2;
                res = _MinorMarker.Marker_MouseMoveEvent(sender, e, out isMouseOver2);
                isMouseOver |= isMouseOver2;
            }

            if (res) UpdateDeltaChanged();

            return res;
        }
        /// <summary>
        /// The delta is minor minus major along the shared axis: vertical markers at X=2 (major)
        /// and X=5 (minor) give 3, and swapping them gives -3.
        /// </summary>
        private MarkersDeltaChanged_EventArgs SetMarkersDeltaChanged_EventArgs()
        {
            List<double> majorMarkersCrossPoints = this._MajorMarker.GetCurvsCrossPoints();
            List<double> minorMarkersCrossPoints = this._MinorMarker.GetCurvsCrossPoints();
            double deltaBetweenMarkers;

            // Only the major marker's orientation is checked, which is enough because both
            // constructors give the two markers the same orientation.
            if (_MajorMarker.IsVertical)
                deltaBetweenMarkers = _MinorMarker.Location.X - _MajorMarker.Location.X;
            else
                deltaBetweenMarkers = _MinorMarker.Location.Y - _MajorMarker.Location.Y;

            return new MarkersDeltaChanged_EventArgs(_MajorMarker.Location, _MinorMarker.Location, 
                                                     majorMarkersCrossPoints, minorMarkersCrossPoints, 
                                                     deltaBetweenMarkers);
        }
        /// <summary>
        /// Neither this method nor Clear or Redraw raises MarkersDeltaChanged.
        /// </summary>
        public void ZoomEventHandler()
        {
            _MajorMarker.ZoomEventHandler();
            _MinorMarker.ZoomEventHandler();
        }
        public void Clear()
        {
            _MajorMarker.ClearLine();
            _MinorMarker.ClearLine();
        }
        public void UpdateDeltaChanged()
        {
            // With no subscribers the null-conditional call skips building the event args, so
            // cross points are not computed.
            MarkersDeltaChanged?.Invoke(this, SetMarkersDeltaChanged_EventArgs());
        }
        public void ResetPosition()
        {
            _MajorMarker.ResetPosition();
            _MinorMarker.ResetPosition();
            // Raised only after both markers have moved, so subscribers never see one old and one
            // new position.
            UpdateDeltaChanged();
        }
        public void SetMajorAndMinorPositions(double mjrX, double mjrY, double mnrX, double mnrY)
        {
            _MajorMarker.ResetPosition(mjrX, mjrY);
            _MinorMarker.ResetPosition(mnrX, mnrY);
            UpdateDeltaChanged();
        }
        public bool IsMouseOver(MouseEventArgs e)
        {
            // The non-short-circuit | makes both markers get tested even when the major one
            // already matches.
            return _MajorMarker.IsPointOnMarker(e.X, e.Y) | _MinorMarker.IsPointOnMarker(e.X, e.Y);
        }
        public void Redraw()
        {
            _MajorMarker.Redraw();
            _MinorMarker.Redraw();
        }
    }
}
