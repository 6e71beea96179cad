/*
 * One selectable axis row: a checkbox labelled with AxisChar, plus two integer boxes for an
 * encoder factor pair that are shown only while EncFactsSupported is true. Setters that write
 * values from code raise _IgnoreDataChanged around the write, so DataChanged and CheckedChanged
 * report only user edits. The checked state is saved to and restored from XML under a section
 * named MemberAxis_ followed by the axis character.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons.CustomControls;

namespace MotionLib.CNC
{
	public partial class AxisMember
	{
		public const string MemberAxisStr = "MemberAxis_";
		public const string IsCheckedStr = "IsChecked";

		private bool _EncFactsSupported = false;

		public Action DataChanged { get; set; }
		public Action CheckedChanged { get; set; }
		/// <summary>
		/// True whenever the factors are not supported, so hidden boxes never fail validation;
		/// otherwise both boxes must report valid.
		/// </summary>
		public bool EncFactValid => !EncFactsSupported || (SITB_EncFactNu.IsValid && SITB_EncFactDn.IsValid);
		/// <summary>
		/// The assigned value is never read: any assignment applies the compact heights.
		/// </summary>
		public bool ForCNC { set
		{
			SP_Main.Height = 21;
			SITB_EncFactNu.Height = 20;
			SITB_EncFactDn.Height = 20;

		} }
		public bool EncFactsSupported 
		{
			get => _EncFactsSupported;
			set
			{
				_EncFactsSupported = value;
				SP_EncFacts.Visibility = value ? Visibility.Visible : Visibility.Hidden;
			}
		}
		public bool IsChecked
		{
			get
			{
				var res = false;			
				// Read through the Dispatcher so it can be queried off the UI thread; a hidden row
				// counts as unchecked even if its box is ticked.
				Dispatcher.Invoke(DispatcherPriority.Normal,new Action(() => res = Visibility==Visibility.Visible && CHECKB_Axis.IsChecked == true));
				return res;
			}
			set
			{
				_IgnoreDataChanged = true;
				CHECKB_Axis.IsChecked = value;
				_IgnoreDataChanged = false;
			}
		}
		public int EncFactNu
		{
			get => SITB_EncFactNu.Value;
			set
			{
				_IgnoreDataChanged = true;
				SITB_EncFactNu.Value = value;
				_IgnoreDataChanged = false;
				SITB_EncFactNu.SetNormalForeground();
			}
		}
		public int EncFactDn
		{
			get => SITB_EncFactDn.Value;
			set
			{
				_IgnoreDataChanged = true;
				SITB_EncFactDn.Value = value;
				_IgnoreDataChanged = false;
				SITB_EncFactDn.SetNormalForeground();
			}
		}

		private char _AxisChar;
		private bool _IgnoreDataChanged;

		public char AxisChar
		{
			get => _AxisChar;
			set
			{
				_AxisChar = value;
				CHECKB_Axis.Content = value;
			}
		}

		public AxisMember()
		{
			InitializeComponent();
			SITB_EncFactNu.DataChangedEvent += box =>
			{
				if (!_IgnoreDataChanged)
					DataChanged?.Invoke();
			};
			SITB_EncFactDn.DataChangedEvent += box =>
			{
				if (!_IgnoreDataChanged)
					DataChanged?.Invoke();
			};
		}

		public void ClearDataChanged()
		{
			SITB_EncFactNu.SetNormalForeground();
			SITB_EncFactDn.SetNormalForeground();
		}
		public void WriteToXml(XmlTextWriterExt writer)
		{
			writer.StartSection($"{MemberAxisStr}{AxisChar}", 2);
			writer.WriteNode(IsCheckedStr, IsChecked.ToString(), 3, false);
			writer.EndSection(2);
		}
		public void ReadFromXml(string root, XmlHandler reader)
		{
			// Example: root "Cfg" and AxisChar 'X' read "Cfg/MemberAxis_X/IsChecked", and only the
			// exact text "True", as WriteToXml produces, counts as checked.
			bool isChecked = reader.GetXmlNodeByName($"{root}/{MemberAxisStr}{AxisChar}/{IsCheckedStr}")[0].InnerText == bool.TrueString;
			if (isChecked&&Visibility != Visibility.Visible)
				throw new Exception($"Member Axis '{AxisChar}' isn't supported for current controller" );
			// Unlike the IsChecked setter, this write leaves _IgnoreDataChanged clear, so the
			// checkbox handler can raise CheckedChanged.
			CHECKB_Axis.IsChecked = isChecked;
		}
		private void CHECKB_Axis_OnCheckedUnchecked(object sender, RoutedEventArgs e)
		{
			if (!_IgnoreDataChanged)
				CheckedChanged?.Invoke();
		}
	}
}
