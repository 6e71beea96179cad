/*
 * Holds one axis's motion settings (acceleration, deceleration, factor, speed, smoothing) for the
 * UI, marking itself edited and notifying listeners on every setter. It turns the settings into
 * key=value parameter strings and saves them to or restores them from an XML section. An
 * owner-supplied callback runs whenever the checked state changes, including during XML loading.
 */
using GeneralServices;
using MotionLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace TesterLib.Models
{
    public class AxisModel : INotifyPropertyChanged
    {
        public const string TAMPostfix = "ToTest";

        public bool DataChanged { get; set; }

        private readonly Action<AxisModel> _CheckedChanged;

        public char Axis { get; private set; }

        private bool _IsChecked;
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                DataChanged = true;
                _IsChecked = value;
                OnPropertyChanged(nameof(IsChecked));

                // Runs after the field and notification are updated, so the callback sees the new
                // IsChecked value.
                _CheckedChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// SmoothValue -1 is the only rejected smoothing value; e.g. Accel 500, Decel 500,
        /// AccelFactor 1, Speed 0 gives false because Speed is zero.
        /// </summary>
        public bool IsValid => Accel != 0 && Decel != 0 && AccelFactor != 0 && Speed != 0 && SmoothValue != -1;

        private int _Accel;
        public int Accel
        {
            get => _Accel;
            set
            {
                DataChanged = true;
                _Accel = value;
                OnPropertyChanged(nameof(Accel));
            }
        }

        private int _Decel;
        public int Decel
        {
            get => _Decel;
            set
            {
                DataChanged = true;
                _Decel = value;
                OnPropertyChanged(nameof(Decel));
            }
        }

        private int _AccelFactor;
        public int AccelFactor
        {
            get => _AccelFactor;
            set
            {
                DataChanged = true;
                _AccelFactor = value;
                OnPropertyChanged(nameof(AccelFactor));
            }
        }

        private int _Speed;
        public int Speed
        {
            get => _Speed;
            set
            {
                DataChanged = true;
                _Speed = value;
                OnPropertyChanged(nameof(Speed));
            }
        }

        /// <summary>
        /// Computed once and shared by every instance.
        /// </summary>
        public static List<int> SmoothValues { get; } = JerkHandler.GetSmoothItems();

        private int _SmoothValue;
        public int SmoothValue
        {
            get => _SmoothValue;
            set
            {
                DataChanged = true;
                _SmoothValue = value;
                OnPropertyChanged(nameof(SmoothValue));
            }
        }

        internal AxisModel(char axis, Action<AxisModel> checkedChanged)
        {
            Axis = axis;
            _CheckedChanged = checkedChanged;

            // Backing fields are set directly so a fresh model starts with DataChanged false and
            // raises no notifications; AccelFactor 1 and SmoothValue 0 already pass the IsValid
            // checks, leaving Accel, Decel and Speed to be filled in.
            _AccelFactor = 1;
            _SmoothValue = 0;
        }

        internal void SetAxis(char axis)
        {
            // Renames the axis without marking an edit or notifying listeners; GetParams and later
            // XML output use the new letter.
            Axis = axis;
        }

        internal List<string> GetParams()
        {
            // For Axis 'X' with Accel 500 the first entry is "XAccel=500"; the smoothing key takes
            // its suffix from JerkHandler.
            return new List<string>
            {
                $"{Axis}Accel={Accel}",
                $"{Axis}Decel={Decel}",
                $"{Axis}AccelFact={AccelFactor}",
                $"{Axis}Speed={Speed}",
                $"{Axis}{JerkHandler.GetSmoothMessage()}={SmoothValue}"
            };
        }

        public void WriteToXML(XmlTextWriterExt writer, int nTabs, bool forTest = false)
        {
            // Section is "AxisModel", or "AxisModelToTest" when forTest; children are indented one
            // level deeper than the section.
            string sectionName = "AxisModel" + (forTest ? TAMPostfix : "");
            writer.StartSection(sectionName, nTabs);
            writer.WriteNode("IsChecked",           IsChecked.ToString(),       nTabs + 1, false);
            writer.WriteNode("Accel",               Accel.ToString(),           nTabs + 1, false);
            writer.WriteNode("Decel",               Decel.ToString(),           nTabs + 1, false);
            writer.WriteNode("AccelFactor",         AccelFactor.ToString(),     nTabs + 1, false);
            writer.WriteNode("Speed",               Speed.ToString(),           nTabs + 1, false);
            writer.WriteNode("SmoothValue",         SmoothValue.ToString(),     nTabs + 1, false);
            writer.EndSection(nTabs);
        }

        public void ReadFromXML(XmlNode node)
        {
            var nameToInnerText = XmlTextWriterExt.GetAllNamesToInnerTextDict(node.ChildNodes);
            // Assigning through the setters marks the model edited and fires the checked callback;
            // a value that fails to parse throws after earlier properties were already set.
            IsChecked       = bool.Parse(nameToInnerText["IsChecked"]);
            Accel           = int.Parse(nameToInnerText["Accel"]);
            Decel           = int.Parse(nameToInnerText["Decel"]);
            AccelFactor     = int.Parse(nameToInnerText["AccelFactor"]);
            Speed           = int.Parse(nameToInnerText["Speed"]);
            SmoothValue     = int.Parse(nameToInnerText["SmoothValue"]);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
