/*
 * Keeps six axis slots for a path segment and turns the user's choices in them into checks, text
 * and controller commands. The constructor creates the slots once. InitTargetAxes loads them from
 * parallel lists and wires one change callback, and NumOfInvolvedAxes and HideTargetsLabel then
 * control which slots and targets show. Every output walks the slots in order and uses only those
 * whose SelectedAxis is not NoneAxis, so all of them see the same axes in the same order. The
 * static FromParams methods do the same work from plain lists.
 */
using SyvaZo.Services;
using GeneralServices;
using MotionLib.CNC.Segments;
using QualaTix;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MotionLib.CNC.Axes
{
   public class AxesModel : ViewModelBase
   {
      public SegmentCommons CommonsM => SegmentBase.CommonsM;

      /// <summary>
      /// Always six slots. Slot order is the order in which axes are packed, listed and saved.
      /// </summary>
      public List<AxisModel> InvolvedAxesList { get; }
      public const string InvolvedAxisStr = "InvolvedAxis_";
      public bool UnitsVisible
      {
         get { return _UnitsVisible; }
         set { SetProperty(ref _UnitsVisible, value); }
      }

      public string PositionLabel
      {
         get { return _PositionLabel; }
         set { SetProperty(ref _PositionLabel, value); }
      }

      public string Units_3
      {
         get { return _Units_3; }
         set { SetProperty(ref _Units_3, value); }
      }

      /// <summary>
      /// Write-only: it stores the text with a closing bracket appended and turns units on, and it
      /// never sets UnitsVisible back to false.
      /// </summary>
      public string UnitsLabel { set { Units_3 = value + "]"; UnitsVisible = true; } }
      public bool HideTargetsLabel
      {
         get { return _HideTargetsLabel; }
         set
         {
            SetProperty(ref _HideTargetsLabel, value);
            // Pushes the flag to every slot so each can hide its target box; GetDescription reads
            // the same flag to leave target values out.
            InvolvedAxesList.ForEach(a => a.HideTarget = value);
         }
      }

      public int NumOfInvolvedAxes
      {
         set
         {
            // Shows the first value slots and hides the rest. A hidden slot reports NoneAxis, so
            // it drops out of every check and output; 0 hides all six and 6 or more shows all.
            for (int i = 0; i < InvolvedAxesList.Count; i++)
            {
               InvolvedAxesList[i].AxisVisible = i < value;
            }
         }
      }

      private string _PositionLabel = Local.InvolvedAxes_TargetPosition;
      private string _Units_3 = "]";
      private bool _UnitsVisible;
      private bool _HideTargetsLabel;
      /// <summary>
      /// In the packed segment type each slot takes four bits, so six slots fill the 24 bits below
      /// the segment type.
      /// </summary>
      const int NumOfMemberAxes = 6;

      public AxesModel()
      {
         InvolvedAxesList = new List<AxisModel>();
         for (int i = 0; i < NumOfMemberAxes; i++)
         {
            InvolvedAxesList.Add(new AxisModel { AxisVisible = false });
         }
      }

      public void InitTargetAxes(List<char> selectedAxes, List<double> targetPositions, Action dataChangedEvent)
      {
         for (int i = 0; i < InvolvedAxesList.Count; i++)
         {
            var axisModel = InvolvedAxesList[i];
            // Clearing the callback first keeps the init below from firing any handler, and the +=
            // afterwards leaves exactly one subscription even when this method runs again.
            axisModel.DataChanged = null;
            // Slots past the end of either list fall back to NoneAxis and a target of 0; list
            // entries beyond six are ignored.
            char selectedAxis = (i < selectedAxes.Count) ? selectedAxes[i] : AxisModel.NoneAxis;
            double targetPosition = (i < targetPositions.Count) ? targetPositions[i] : 0.0;
            axisModel.InitInvolvedAxis(selectedAxis, targetPosition);
            axisModel.DataChanged += dataChangedEvent;
         }
      }

      public string GetInvolvedAxesString()
      {
         return InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis).ToList().Aggregate("", (current, axis) => current + string.Format("{0}, ", axis.SelectedAxis)).TrimEnd(CncView.CommaTrimmer);
      }

      /// <summary>
      /// this function checks component notification/involved axes settings and report valid errors
      /// </summary>
      /// <param name="minAxes">minimum number of involved axes</param>
      /// <param name="maxAxes">maximum number of involved axes</param>
      /// <param name="participatingAxes">axes that are relevant for the current component</param>
      /// <param name="mustMatchMembers">true if the number of involved axes must match the number of participating axes</param>
      /// <returns>string with error message or empty string on success</returns>
      public string AreInvolvedAxesValid(int minAxes, int maxAxes, List<char> participatingAxes, bool mustMatchMembers = false)
      {
         List<AxisModel> involvedAxes = InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis).ToList();
         // The count is checked first, so a wrong count is reported before any gap, membership or
         // duplicate problem.
         if (involvedAxes.Count < minAxes || involvedAxes.Count > maxAxes)
         {
            return Local.Format(Local.AreInvolvedAxesValid_WrongNumber, minAxes, maxAxes);
         }
         // Tests every slot from the count on. With X, None, Y and then three None, two
         // axes are involved, slot 2 holds Y, and the gap is reported.
         if (InvolvedAxesList.Skip(involvedAxes.Count).Any(a => a.SelectedAxis != AxisModel.NoneAxis))
         {
            return Local.AreInvolvedAxesValid_NoneInMiddle;
         }
         if (mustMatchMembers && involvedAxes.Count != participatingAxes.Count)
         {
            return Local.AreInvolvedAxesValid_MustMatchMembers;
         }
         // check duplicates
         List<char> selectedAxes = new List<char>();
         foreach (var involvedAxis in involvedAxes)
         {
            if (!SmartFreeTextBox.ValidValue(involvedAxis.Target))
            {
               return Local.Format(Local.AreInvolvedAxesValid_InvalidTargetPos, involvedAxis.SelectedAxis);
            }
            // A target must fit a signed 32-bit integer unless Helper_Seg.LongPushParam is set;
            // for example, 3,000,000,000 fails without it.
            if ((involvedAxis.Target < int.MinValue || involvedAxis.Target > int.MaxValue) && !Helper_Seg.LongPushParam)
            {
               // check validity only if push operation isn't long push which supports 48 bit params
               return Local.Format(Local.AreInvolvedAxesValid_OutOf32BitRange, involvedAxis.SelectedAxis);
            }
            char selectedAxis = involvedAxis.SelectedAxis;
            if (!participatingAxes.Contains(selectedAxis))
            {
               return Local.Format(Local.AreInvolvedAxesValid_NotParticipating, selectedAxis);
            }
            // The first problem in slot order wins, and a second slot with an axis already seen is
            // rejected.
            if (selectedAxes.Contains(selectedAxis))
            {
               return Local.Format(Local.AreInvolvedAxesValid_DuplicateSelection, selectedAxis);
            }
            selectedAxes.Add(involvedAxis.SelectedAxis);
         }

         return "";
      }

      public string GetDescription()
      {
         // With targets hidden the result is a labelled axis list such as "Axes: X, Y"; otherwise
         // each entry is axis=target with no label.
         var retVal = HideTargetsLabel ? "Axes: " : "";
         foreach (var involvedAxis in InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
         {
            retVal += (HideTargetsLabel) ? string.Format("{0}, ", involvedAxis.SelectedAxis) :
               string.Format("{0}={1}, ", involvedAxis.SelectedAxis, involvedAxis.Target);
         }
         return retVal.TrimEnd(CncView.CommaTrimmer);
      }

      public List<string> GetTypeAndParams(int segmentType, char axis, char group)
      {
         // The segment type goes in bits 24 and up, and slot 0 takes the highest of the six
         // four-bit slots below it.
         var segtype = segmentType << 24;
         for (int i = 0; i < InvolvedAxesList.Count; i++)
         {
            char selectedAxis = InvolvedAxesList[i].SelectedAxis;
            int involvedAxisStrToInt = selectedAxis;
            // NoneAxis is the only member that is not an axis id
            if (selectedAxis != AxisModel.NoneAxis)
            {
               involvedAxisStrToInt = SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(selectedAxis);
            }
            // Slot i is shifted by (5 - i) * 4. For segment type 2 with axis indices 0 and 1 in
            // slots 0 and 1, the word is 2<<24 | 0<<20 | 1<<16, plus the NoneAxis code in each of
            // the four low nibbles.
            var axisId = involvedAxisStrToInt << ((InvolvedAxesList.Count - i - 1) * 4);
            segtype |= axisId;
         }
         var retVal = new List<string>();
         // The type command comes first, then one parameter command per involved axis in slot
         // order, matching the order of the packed axes.
         retVal.Add(Helper_Seg.CNCPushType(axis, group, segtype));
         foreach (var involvedAxis in InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
         {
            retVal.Add(Helper_Seg.CNCPushParam(axis, group, involvedAxis.Target));
         }
         return retVal;
      }

      /// <summary>
      /// We must use this function from on multiple segments (via Jerk/Accel segment windows)
      /// </summary>
      public static string GetTypeAndParamsFromParams(int segmentType, char axis, char group, List<char> selectedAxes, List<double> targetPositions)
      {
         var segtype = segmentType << 24;
         for (int i = 0; i < NumOfMemberAxes; i++)
         {
            // Same packing as GetTypeAndParams, but from lists: a missing entry becomes NoneAxis
            // and keeps its own code rather than an axis index.
            var selectedAxis = (i < selectedAxes.Count) ? selectedAxes[i] : AxisModel.NoneAxis;
            int involvedAxisStrToInt = selectedAxis;
            // NoneAxis is the only member that is not an axis id
            if (involvedAxisStrToInt != AxisModel.NoneAxis)
            {
               involvedAxisStrToInt = SyvaZo.Services.SyvaZoAxisHelper.ToAxisIdx(selectedAxis);
            }
            var axisId = involvedAxisStrToInt << ((NumOfMemberAxes - i - 1) * 4);
            segtype |= axisId;
         }
         // Each command line ends with CRLF. Unlike the instance method, every entry of
         // targetPositions gets a parameter line.
         string retVal = Helper_Seg.CNCPushType(axis, group, segtype) + "\r\n";
         foreach (var targetPosition in targetPositions)
         {
            retVal += Helper_Seg.CNCPushParam(axis, group, targetPosition) + "\r\n";
         }
         return retVal;
      }

      public string GetUserProgramStr(string targetStr)
      {
         var retVal = ", involved: ";
         foreach (var involvedAxis in InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
         {
            retVal += string.Format("{0}, ", involvedAxis.SelectedAxis);
         }
         retVal = retVal.TrimEnd(CncView.CommaTrimmer);
         if (string.IsNullOrEmpty(targetStr))
         {
            return retVal + "\r\n";
         }
         // The second line holds "// ", the label and axis=target pairs, for example "X=10, Y=20,
         // " before the trim.
         retVal += "\r\n// " + targetStr + ": ";
         foreach (var involvedAxis in InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
         {
            retVal += string.Format("{0}={1}, ", involvedAxis.SelectedAxis, involvedAxis.Target);
         }
         return retVal.TrimEnd(CncView.CommaTrimmer) + "\r\n";
      }

      public static string GetUserProgramStrFromParams(string targetStr, List<char> selectedAxes, List<double> targetPositions)
      {
         var retVal = ", involved: ";
         foreach (var selectedAxis in selectedAxes)
         {
            retVal += string.Format("{0}, ", selectedAxis);
         }
         retVal = retVal.TrimEnd(CncView.CommaTrimmer);
         if (string.IsNullOrEmpty(targetStr))
         {
            return retVal + "\r\n";
         }
         retVal += "\r\n// " + targetStr + ": ";
         // Pairs stop at the shorter list, so an unmatched axis still shows in the involved list
         // but not in the second line.
         for (int i = 0; i < selectedAxes.Count && i < targetPositions.Count; i++)
         {
            retVal += string.Format("{0}={1}, ", selectedAxes[i], targetPositions[i]);
         }
         return retVal.TrimEnd(CncView.CommaTrimmer) + "\r\n";
      }

      public void WriteToXml(GeneralServices.XmlTextWriterExt writer)
      {
         foreach (var involvedAxis in InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
         {
            // Writes one node per involved axis, named InvolvedAxisStr plus the axis character and
            // holding the target as text.
            writer.WriteNode($"{InvolvedAxisStr}{involvedAxis.SelectedAxis}", involvedAxis.Target.ToString(), 3, false);
         }
      }

      public List<double> GetTargets()
      {
         // The targets come back in the same slot order in which GetTypeAndParams writes them.
         var retVal = new List<double>();
         foreach (var axis in InvolvedAxesList.Where(d => d.SelectedAxis != AxisModel.NoneAxis))
         {
            retVal.Add(axis.Target);
         }
         return retVal;
      }
   }
}
