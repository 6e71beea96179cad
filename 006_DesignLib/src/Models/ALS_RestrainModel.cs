/*
 * Each setter raises PropertyChanged for the screen and most also call DataChangedEvent with this
 * restrain's index. The bool argument is true for type, direction, frequency and gain changes, and
 * false for IsUse and IsRelative. Setting RestrainActual picks ActualColor from how far the actual
 * value lies past the gain bound. SetRestrain, ResetRestrain and LoadFromXML fill every field at
 * once through the same setters, so their order of assignments decides which side effects win.
 * SaveToXML and LoadFromXML share one six-field, semicolon-separated text format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using PCSuiteCommons.Converters;
using SyvaZo.Services;
using System.Xml;
using static PCSuiteCommons.Commons;

namespace DesignLib.Models
{
    public class ALS_RestrainModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Called as (flag, _RestrainIdx), so a listener can tell which of several models changed.
        /// </summary>
        public Action<bool, int> DataChangedEvent;

        private readonly int _RestrainIdx;

        private ALS_RestrainType _SelectedRestrainType;
        private bool _IsLess;

        private bool _IsUse;
        private double _RestrainActual;

        /// <summary>
        /// Reports valid only when both the frequency and gain fields pass their wrapper
        /// validation.
        /// </summary>
        public bool IsValid => RestrainAtHzWrapper.IsValid && RestrainGainWrapper.IsValid;

        private static readonly List<ALS_RestrainType> _RestrainTypes = new List<ALS_RestrainType>()
        {
            new ALS_RestrainType(ALS_RestrainType.RestrainTypes.OpenLoop),
            new ALS_RestrainType(ALS_RestrainType.RestrainTypes.ClosedLoop),
            new ALS_RestrainType(ALS_RestrainType.RestrainTypes.InputDisturbance),
        };

        public List<ALS_RestrainType> RestrainTypes => _RestrainTypes;
        public ALS_RestrainType SelectedRestrainType
        {
            get => _SelectedRestrainType;
            set
            {
                _SelectedRestrainType = value;
                if (_SelectedRestrainType is null)
                    return;
                // InputDisturbance forces IsLess to true and disables the direction button.
                // Because the IsLess setter also fires DataChangedEvent, picking this type fires
                // it twice.
                if (_SelectedRestrainType.Type == ALS_RestrainType.RestrainTypes.InputDisturbance)
                {
                    IsLess = true;
                    IsButtonEnabled = false;
                    OnPropertyChanged("IsButtonEnabled");
                }
                else
                {
                    IsButtonEnabled = true;
                    OnPropertyChanged("IsButtonEnabled");
                }
                OnPropertyChanged("SelectedRestrainType");
                DataChangedEvent?.Invoke(true, _RestrainIdx);
            }
        }
        public bool IsLess
        {
            get => _IsLess;
            set
            {
                _IsLess = value;
                OnPropertyChanged("IsLess");
                DataChangedEvent?.Invoke(true, _RestrainIdx);
            }
        }
        public bool IsButtonEnabled { get; private set; }

        public DoubleFieldWrapper RestrainAtHzWrapper { get; }
        public DoubleFieldWrapper RestrainGainWrapper { get; }
        public bool IsUse
        {
            get => _IsUse;
            set
            {
                _IsUse = value;
                OnPropertyChanged("IsUse");
                // Re-assigning the current value reruns the colour logic, so switching IsUse off
                // returns the default colour and switching it on restores the graded one.
                RestrainActual = _RestrainActual; // recalculate
                DataChangedEvent?.Invoke(false, _RestrainIdx);
            }
        }

        private bool _IsRelative { get; set; }
        public bool IsRelative
        {
            get => _IsRelative;
            set
            {
                _IsRelative = value;
                OnPropertyChanged("IsRelative");
                DataChangedEvent?.Invoke(false, _RestrainIdx);
            }
        }

        public double RestrainActual
        {
            get => _RestrainActual;
            set
            {
                _RestrainActual = value;
                OnPropertyChanged("RestrainActual");
                // The difference is positive when the actual value is on the wrong side of the
                // bound. For example, with IsLess, bound -6 and actual -5.7, the difference is
                // 0.3, which is below 0.5 and gives orange. The colour is recomputed only here,
                // not when the gain or direction changes.
                ActualColor = _IsLess
                    ? GetActualColor(_RestrainActual - RestrainGainWrapper.Value, 0.5, 1, IsUse)
                    : GetActualColor(RestrainGainWrapper.Value - _RestrainActual, 0.5, 1, IsUse);
            }
        }

        public static readonly Brush _DefaultActualColor = CLR_Blue;
        private Brush _ActualColor = _DefaultActualColor;
        public Brush ActualColor
        {
            get => _ActualColor;
            set
            {
                _ActualColor = value;
                OnPropertyChanged("ActualColor");
            }
        }

        public ALS_RestrainModel(int restrainIdx)
        {
            _RestrainIdx = restrainIdx;
            IsButtonEnabled = true;
            _SelectedRestrainType = _RestrainTypes[0];

            RestrainAtHzWrapper = new DoubleFieldWrapper("RestrainAtHz", true)
            {
                DataChanged = () =>
                {
                    DataChangedEvent?.Invoke(true, _RestrainIdx);
                }
            };
            RestrainGainWrapper = new DoubleFieldWrapper("RestrainGain")
            {
                DataChanged = () =>
                {
                    DataChangedEvent?.Invoke(true, _RestrainIdx);
                }
            };
        }

        /// <summary>
        /// Grades the difference: zero or less gives dark green, up to yellowTh gives orange, up to
        /// orangeTh gives tomato, and anything at or above orangeTh gives dark red. When the
        /// restrain is not in use, the default colour is returned.
        /// </summary>
        public static Brush GetActualColor(double diff, double yellowTh, double orangeTh, bool isInUse = true)
        {
            if (!isInUse)
                return _DefaultActualColor;
            if (diff <= 0)
                return CLR_GreenDark;
            if (diff < yellowTh)
                return CLR_Orange;
            if (diff < orangeTh)
                return CLR_Tomato;
            return CLR_RedDark;
        }

        public void SetRestrain(double freq, bool isLess, double db, int restrainTypeIdex)
        {
            // An out-of-range index falls back to the first type, OpenLoop.
            if (restrainTypeIdex < 0 || restrainTypeIdex >= RestrainTypes.Count)
                restrainTypeIdex = 0;
            IsUse = true;
            IsRelative = false;
            // The type is set before IsLess, so the caller's isLess overrides the true that
            // InputDisturbance forces.
            SelectedRestrainType = RestrainTypes[restrainTypeIdex];

            // "0.####" keeps at most four decimals; for example, 12.345678 becomes "12.3457".
            RestrainAtHzWrapper.ValueStr = freq.ToString("0.####");
            OnPropertyChanged("RestrainAtHzWrapper");

            IsLess = isLess;

            RestrainGainWrapper.ValueStr = db.ToString("0.####");
            OnPropertyChanged("RestrainGainWrapper");

            // Resetting the actual value to 0 also recolours it against the new bound.
            RestrainActual = 0;
        }

        public void ResetRestrain()
        {
            IsUse = false;
            IsRelative = false;
            // Writes the field directly, so the setter's DataChangedEvent does not run here;
            // IsButtonEnabled is updated by hand instead.
            _SelectedRestrainType = RestrainTypes[0];
            IsButtonEnabled = true;
            OnPropertyChanged("IsButtonEnabled");
            OnPropertyChanged("SelectedRestrainType");

            RestrainAtHzWrapper.ClearField();
            OnPropertyChanged("RestrainAtHzWrapper");

            IsLess = false;

            RestrainGainWrapper.ClearField();
            OnPropertyChanged("RestrainGainWrapper");

            RestrainActual = 0;
        }

        public void ApplyRelative()
        {
            // Folds the measured value into the bound. For example, a gain of 2 and an actual of
            // -1.5 store "0.5".
            RestrainGainWrapper.ValueStr = (RestrainGainWrapper.Value + RestrainActual).ToString("0.####");
            OnPropertyChanged("RestrainGainWrapper");
            IsRelative = false;
        }

        #region SaveLoad
        public void SaveToXML(XmlTextWriter writer, string nodeName)
        {
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(nodeName);
            // Produces text such as "True;False;<TypeInt>;<Hz>;True;<Gain>". LoadFromXML reads the
            // fields back by position.
            writer.WriteString($"{IsUse}{";"}{IsRelative}{";"}{SelectedRestrainType.TypeInt}{";"}" +
                               $"{RestrainAtHzWrapper.ValueStr}{";"}{IsLess}{";"}{RestrainGainWrapper.ValueStr}");
            writer.WriteEndElement();
        }

        public void LoadFromXML(XmlHandler xml, string nodeName)
        {
            var list = xml.GetXmlNodeByName(nodeName);
            // Exactly one matching node is required; otherwise the model is left unchanged.
            if (list is null || list.Count != 1)
                return;
            var data = list[0].InnerText.Split(';');
            // Any field count other than six is ignored as a whole.
            if (data.Length != 6)
                return;
            // A field that fails to parse leaves the out variable false.
            bool.TryParse(data[0], out var isUse);
            IsUse = isUse;
            bool.TryParse(data[1], out isUse);
            IsRelative = isUse;

            int.TryParse(data[2], out var convertedType);
            // The stored type codes 3 and 2 map to InputDisturbance and ClosedLoop. An unparsed
            // value or any other code falls back to OpenLoop.
            SelectedRestrainType = convertedType == 3 ? _RestrainTypes[2] :
                convertedType == 2 ? _RestrainTypes[1] : _RestrainTypes[0];

            RestrainAtHzWrapper.SetValueStrNoThrowNoDataChanged(data[3]);
            // PropertyChanged is raised by hand so that bindings re-read the wrapper.
            OnPropertyChanged("RestrainAtHzWrapper");

            bool.TryParse(data[4], out isUse);
            // Assigned after the type, so a saved false survives the true that InputDisturbance
            // forces.
            IsLess = isUse;

            RestrainGainWrapper.SetValueStrNoThrowNoDataChanged(data[5]);
            OnPropertyChanged("RestrainGainWrapper");
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
