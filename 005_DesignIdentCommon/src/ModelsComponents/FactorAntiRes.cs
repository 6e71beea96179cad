/*
 * Models an anti-resonance factor: a complex zero pair set by frequency and damping. Setting
 * either value raises the factor-changed callback. ApplyFactor evaluates s²/ω² + 2ζs/ω + 1 with ω
 * = 2πf, which is 1 at s = 0. The values persist as semicolon-separated XML text and as an
 * eight-number list.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace DesignIdentCommon.ModelsComponents
{
	public class FactorAntiRes : FactorBase
	{
		double _Frequency;
		public double Frequency
		{
			get { return _Frequency; }
			set
			{
				_Frequency = value;
				FactorChangedEvent?.Invoke();
			}
		}

		double _Damping;
		public double Damping
		{
			get { return _Damping; }
			set
			{
				_Damping = value;
				FactorChangedEvent?.Invoke();
			}
		}

		public override FactorType Type { get { return FactorType.AntiRes; } }
		public override string TypeStr { get { return "Anti Resonance"; } }
		public override string ParamsStr { get; }
		public override string Units { get { return "[Hz]"; } }
		public override bool IsValid { get { return Frequency > 0 && Damping > 0; } }
		public override double MinFreq { get { return Frequency; } }
		public override string Characteristics { get { return $"{Frequency:F2} {Units}, {Damping:F4}{GetRootsStr(Frequency, Damping)}"; } }
		public override bool MaxDampingExceeded => IsMaxDampingExceeded(Damping);

		public FactorAntiRes(double frequency, double damping, Action<FactorBase> usedChangedEvent, Action factorChangedEvent)
		{
			Frequency = frequency;
			Damping = damping;
			ParamsStr = GetParamsStr(nameof(Frequency), nameof(Damping));
			UsedChangedEvent = usedChangedEvent;
			// This callback is assigned after Frequency and Damping are set, so those two initial
			// assignments do not reach the passed-in callback.
			FactorChangedEvent = factorChangedEvent;
		}

		public override Complex ApplyFactor(Complex freq)
		{
			var fscaled = 2 * Math.PI * Frequency;
			return Complex.Pow(freq, 2) / (Complex)Math.Pow(fscaled, 2) + (Complex)(2 * Damping) * freq / (Complex)fscaled + 1;
		}

		public override void WriteFactorToXML(System.Xml.XmlWriter textWriter)
		{
			textWriter.WriteStartElement(Type.ToString());
			// Example: "True;12.5;0.3;False". Numbers use the current culture, which matches the
			// TryParse calls in ReadFactorFromXML.
			textWriter.WriteString($"{IsUsed}{';'}{Frequency}{';'}{Damping}{';'}{IsUsedForEPP}");
			textWriter.WriteEndElement();
		}

		public override void ReadFactorFromXML(System.Xml.XmlNode node)
		{
			var retrievedData = node.InnerText.Split(';');
			// Texts with fewer than three fields leave the factor unchanged. A field that fails to
			// parse sets its value to false or 0.
			if (retrievedData.Length < 3)
				return;

			bool b;
			bool.TryParse(retrievedData[0], out b);
			// Writes the backing field rather than the IsUsed property.
			_IsUsed = b;
			double d;
			double.TryParse(retrievedData[1], out d);
			Frequency = d;
			double.TryParse(retrievedData[2], out d);
			Damping = d;
			UpdateIsUsedForEPP(retrievedData, 3);
		}

		public override List<double> Serialize()
		{
			// Fixed length of eight: type number, frequency, damping, then five zero slots.
			return new List<double> { TypeIntOneBased, Frequency, Damping, 0, 0, 0, 0, 0 };
		}
	}
}
