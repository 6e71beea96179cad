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
