/*
 * Models one axis slot of a segment. The user picks an axis string from a shared list and types a
 * target into a 64-bit integral box. Picking a real axis makes the target visible, and
 * SelectedAxis gives an axis character only while the slot and its target are both visible.
 * Changing either the axis or the target calls DataChanged.
 */
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;

namespace MotionLib.CNC.Axes
{
   public class AxisModel : ViewModelBase
   {
      public Action DataChanged { get; set; }
      public static List<string> TargetAxes { get; }
      public const char NoneAxis = (char)15;
      public bool AxisVisible
      {
         get { return _AxisVisible; }
         set { SetProperty(ref _AxisVisible, value); }
      }

      public string TargetAxis
      {
         get { return _TargetAxis; }
         set
         {
            SetProperty(ref _TargetAxis, value);
            TargetVisible = (TargetAxis != null && TargetAxis != None);
            DataChanged?.Invoke();
         }
      }
      public bool TargetVisible
      {
         get { return _TargetVisible; }
         set { SetProperty(ref _TargetVisible, value); }
      }
      public bool HideTarget
      {
         get { return _HideTarget; }
         set { SetProperty(ref _HideTarget, value); }
      }
      public SmartFreeTextBoxNoFG TargetSFTB { get; } = new SmartFreeTextBoxNoFG { Integral64 = true };
      public double Target => TargetSFTB.Value;
      public char SelectedAxis
      {
         get
         {
            if (AxisVisible && TargetVisible &&
                TargetAxis != null && TargetAxis != None)
            {
               return SyvaZo.Services.SyvaZoAxisHelper.ToAxisChar(TargetAxis);
            }
            return NoneAxis;
         }
      }
      private string _TargetAxis = None;
      private bool _AxisVisible;
      private bool _TargetVisible;
      private bool _HideTarget;
      private const string None = "None";

      static AxisModel()
      {
         TargetAxes = new List<string>();
         for (int i = 0; i < 12; i++)
         {
            TargetAxes.Add(SyvaZoAxisHelper.ToAxisStr(i));
         }
         // Built once for all slots from axis indices 0 to 11, with "None" last as the no-axis
         // choice.
         TargetAxes.Add(None);
      }

      public AxisModel()
      {
         TargetSFTB.DataChangedEvent += _ => DataChanged?.Invoke();
      }

      public void InitInvolvedAxis(char axisToSet, double targetPosition)
      {
         var axisStr = axisToSet.ToString();
         // A character whose string is not in TargetAxes, NoneAxis included, selects "None", which
         // also hides the target.
         TargetAxis = TargetAxes.Contains(axisStr) ? axisStr : None;
         TargetSFTB.SetDoubleValue(targetPosition);
      }
   }
}
