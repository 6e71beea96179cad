/*
 * Models a constant integer gain. ApplyFactor ignores its input and returns Gain as a complex
 * value with zero imaginary part. As in the other factors, the Gain setter raises the change
 * callback, and the constructor stores that callback only after the initial assignment. The XML
 * text is IsUsed;Gain;IsUsedForEPP and is read back with integer parsing. Serialize writes the
 * type code, Gain and six zero slots.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Xml;

namespace DesignIdentCommon.ModelsComponents
{
    public class FactorGain : FactorBase
    {
        public FactorGain(int gain, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
        {
            Gain = gain;
            // One name gives Type, the gain and six Reserved entries, eight in all, matching
            // Serialize.
            ParamsStr = GetParamsStr(new[]
            {
                "Gain (counts/mA)"
            });

            UsedChangedEvent = usedChangedEvent;
            FactorChangedEvent = factorChangedEvent;
        }

        #region Properties

        /// <summary>
        /// Backing store for Gain. It is an int, so only whole values can be held.
        /// </summary>
        private int _Gain;

        public override FactorType Type
        {
            get
            {
                return FactorType.Gain;
            }
        }

        public override string TypeStr
        {
            get
            {
                return "Gain";
            }
        }

        public override string ParamsStr { get; }

        public override string Units
        {
            get
            {
                // The character inserted is a superscript two, giving "[counts/mA/sec²]".
                return $"[counts/mA/sec{'\u00B2'}]";
            }
        }

        public override bool IsValid
        {
            get
            {
                // A zero or negative gain is invalid, and a failed parse also leaves 0.
                return Gain > 0;
            }
        }

        public override string Characteristics
        {
            get
            {
                return $"{Gain} {Units}";
            }
        }

        public int Gain
        {
            get
            {
                return _Gain;
            }
            set
            {
                _Gain = value;
                FactorChangedEvent?.Invoke();
            }
        }

        #endregion

        #region Implementation of abstract members

        public override Complex ApplyFactor(Complex freq)
        {
            // Returns the same value for every freq, converted implicitly to a complex number.
            return Gain;
        }

        public override void WriteFactorToXML(XmlWriter textWriter)
        {
            textWriter.WriteStartElement(Type.ToString());
            textWriter.WriteString($"{IsUsed}{";"}{Gain}{";"}{IsUsedForEPP}");
            textWriter.WriteEndElement();
        }

        public override void ReadFactorFromXML(XmlNode node)
        {
            var _strSplit = node.InnerText.Split(';');
            // With fewer than two fields, nothing changes.
            if (_strSplit.Length < 2)
                return;

            bool.TryParse(_strSplit[0], out var usedFlag);
            _IsUsed = usedFlag;
            // int.TryParse rejects decimal text such as "2.5", which leaves val at 0.
            int.TryParse(_strSplit[1], out var val);
            Gain = val;

            // The third field is optional. When it is missing, IsUsedForEPP becomes false.
            UpdateIsUsedForEPP(_strSplit, 2);
        }

        public override List<double> Serialize()
        {
            return new List<double>
            {
                TypeIntOneBased,                      // factorType
                Gain,                                 // Gain
                0,                                    // Reserved1     
                0,                                    // Reserved2
                0,                                    // Reserved3
                0,                                    // Reserved4
                0,                                    // Reserved5
                0,                                    // Reserved6
            };
        }

        #endregion Implementation of abstract members
    }
}
