using System;
using System.Collections.Generic;
using System.ComponentModel;
using GeneralServices;

namespace MotionLib.CNC
{
    public interface ISegment : INotifyPropertyChanged
    {
        Action DataChanged { get; set; }
        bool IsValid { get; }
        int SegmentType { get; }
        int SegmentIndex { get; set; }
        string SegmentName { get; }
        string Description { get; }
        string SegmentDescription { get; }
        int MinInvolvedAxes { get; }
        int MaxInvolvedAxes { get; }
        List<char> MemberAxes { get; }

        /// <summary>
        /// otherParams is optional and defaults to null when a segment needs no extra parameters.
        /// </summary>
        void InitSegment(List<char> selectedAxes, List<double> targetPositions, List<long> otherParams);
        void SetMemberAxes(List<char> participatingAxes);
        string GetDescription();
        /// <summary>
        /// Returns a message string rather than a bool, so callers can report why a segment is
        /// invalid.
        /// </summary>
        string IsSegmentValid();
        /// <summary>
        /// Takes both an axis letter and a group letter, like GetUserProgramStr, to build
        /// controller text.
        /// </summary>
        List<string> GetParams(char axis, char group);

        /// <summary>
        /// Clears the DataChanged callback.
        /// </summary>
        void ClearDataChanged();
        /// <summary>
        /// Returns an ISegment, so callers needing the concrete type must cast.
        /// </summary>
        ISegment Clone();
        void WriteToXml(XmlTextWriterExt writer);
        string GetUserProgramStr(char axis, char group);
    }

    /// <summary>
    /// A segment that stops the vector motion: the next motion segment starts from rest.
    /// </summary>
    public interface IMotionBlockingSegment : ISegment
    {
    }

    /// <summary>
    /// A segment that leaves the vector motion as it is (settings, outputs, data).
    /// </summary>
    public interface IMotionInvariantSegment : ISegment
    {
    }
}

namespace MotionLib.CNC
{
    /// <summary>
    /// Segment type ids as the controller's trajectory buffer knows them (Helper_Seg.TypeToData
    /// holds the segments of each id).
    /// </summary>
    public enum SegmentType
    {
        TRAJ_ST_PTP_RAPID_MOTION = 1,
        TRAJ_ST_ARC = 2,
        TRAJ_ST_HELIX = 3,
        TRAJ_ST_AUTO_CORNER = 14,
        TRAJ_ST_3D_ARC = 20,
        /// <summary>
        /// Drill-frame parameters: no segment of this version writes it.
        /// </summary>
        TRAJ_ST_DRILL_FRAME_PARAMS = 26
    }
}
