/*
 * Holds the label, tooltip, range text and numeric value shown for a model range field, and stores
 * each one through the base SetProperty. UpdateTexts refreshes the label, tooltip and range text
 * together from one MessageData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using DesignIdentCommon.ViewModels;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;

namespace DesignIdentCommon.Models
{
   public class ModelRangeM : ViewModelBase
   {
      private string _Label;
      private string _ToolTip;
      private string _Range;
      private double _Value;

      public string Label
      {
         get { return _Label; }
         set { SetProperty(ref _Label, value); }
      }

      public string ToolTip
      {
         get { return _ToolTip; }
         set { SetProperty(ref _ToolTip, value); }
      }

      public string Range
      {
         get { return _Range; }
         set { SetProperty(ref _Range, value); }
      }

      public double Value
      {
         get { return _Value; }
         set { SetProperty(ref _Value, value); }
      }

      public void UpdateTexts(MessageData data)
      {
         // The label and tooltip follow the static ModelTabVM.OldUPMRptLevel flag only when
         // UpdateTexts runs.
         Label = ModelTabVM.OldUPMRptLevel ? Local.ModelUseV_ModelRange : Local.ModelUseV_ModelRangeFreq;
         ToolTip = ModelTabVM.OldUPMRptLevel ? Local.ModelUseV_ModelRangeTooltip : Local.ModelUseV_ModelRangeFreqTooltip;
         // A null message clears the range text. Otherwise MinValue 1 and MaxValue 100, for
         // example, give "[1,100]". Value is left unchanged here.
         Range = data == null ? "" : $"[{data.MinValue},{data.MaxValue}]";
      }
   }
}
