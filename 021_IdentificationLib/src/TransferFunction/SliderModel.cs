/*
 * Holds one slider's display texts and a value kept both as a 0-100 percentage and as an absolute
 * Value equal to MaxVal times the percentage over 100. Setting MaxVal or ValuePercent recomputes
 * Value, while setting Value directly leaves the percentage unchanged, and only ValuePercent
 * changes call OnDataChanged.
 */
using System;
using GeneralServices;

namespace IdentificationLib.TransferFunction
{
    public class SliderModel : ViewModelBase
    {
        private long _MaxVal;

#pragma warning disable IDE0044 // Add readonly modifier: Can't set readonly variables in the Setter, so this field is assigned to by a setter
        private double _ValuePercent;
#pragma warning restore

        private long _Value;

        public Action OnDataChanged { get; set; }

        public string LeftText { get; set; }

        public double LeftWidth { get; set; } = 85;
        public string LeftTooltip { get; set; }
        public string ValUnits { get; set; }
        public double MaxPercent { get; set; } = 50;
        public string SliderTooltip { get; set; }
        public string RightText { get; set; }

        public long MaxVal
        {
            get => _MaxVal;
            set
            {
                SetProperty(ref _MaxVal, value);
                Value = (long) Math.Round(value * (ValuePercent / 100));
            }
        }

        public double ValuePercent // 0-100
        {
            get => _ValuePercent;
            set
            {
                SetProperty(ref _ValuePercent, value);
                // Math.Round rounds halves to even: MaxVal 5 at 50% gives 2.5, stored as 2, while
                // MaxVal 2000 at 25% gives 500.
                Value = (long) Math.Round(MaxVal * (value / 100));
                OnDataChanged?.Invoke();
            }
        }

        public long Value
        {
            get => _Value;
            set => SetProperty(ref _Value, value);
        }

        public SliderModel()
        {
        }

        /// <summary>
        /// Value is not copied but recomputed from the copied MaxVal and ValuePercent, and setting
        /// ValuePercent last also calls the copied OnDataChanged once.
        /// </summary>
        public SliderModel(SliderModel other)
        {
            OnDataChanged = other.OnDataChanged;
            LeftText = other.LeftText;
            LeftWidth = other.LeftWidth;
            LeftTooltip = other.LeftTooltip;
            ValUnits = other.ValUnits;
            MaxPercent = other.MaxPercent;
            SliderTooltip = other.SliderTooltip;
            RightText = other.RightText;
            MaxVal = other.MaxVal;
            ValuePercent = other.ValuePercent;
        }
    }
}
