/*
 * Collects the editable controls under a container once, at construction, and hooks their change
 * events so that any edit colours the control blue and sets DataChanged. The same lists drive
 * validation, clearing, saving and loading. Saving writes one node per control, named after the
 * control. Loading matches the child nodes of the single root element back to controls by name, so
 * control names must be unique and stable. Load and save failures are shown in a modal dialog
 * instead of being thrown.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;

namespace BRALAZA
{
	internal class ValidationHandler
	{
		public bool DataChanged { get; set; }
		readonly List<ComboBox> _CBoxes;
		readonly List<CheckBox> _CheckBoxes;
		readonly List<SmartTextBox> _STBs;
		readonly List<TextBox> _Tboxes;
		readonly List<Control> _AllControls;
		const string XmlRoot = "RenleBex_PanelAxisConfig";

		public ValidationHandler(UIElement container)
		{
			// CBOX_Axis is left out here, so it is never tracked, validated, cleared or saved.
			_CBoxes = FindVisualChildren<ComboBox>(container).Where(d => d.Name != "CBOX_Axis").ToList();
			_CheckBoxes = FindVisualChildren<CheckBox>(container).ToList();
			_STBs = FindVisualChildren<SmartTextBox>(container).ToList();
			// Smart boxes are filtered out here, so each control sits in exactly one list and is
			// saved once.
			_Tboxes = FindVisualChildren<TextBox>(container).Where(d => !(d is SmartTextBox) && !d.IsReadOnly).ToList();
			_AllControls = new List<Control>(_CBoxes);
			_AllControls.AddRange(_Tboxes);
			_AllControls.AddRange(_STBs);
			_AllControls.AddRange(_CheckBoxes);
			foreach (ComboBox CB in _CBoxes)
			{
				CB.SelectionChanged += CB_Changed;
			}
			foreach (TextBox TB in _Tboxes)
			{
				TB.TextChanged += TB_Changed;
			}
			foreach (SmartTextBox STB in _STBs)
			{
				// Only int and double smart boxes get change tracking; any other smart box type is
				// still validated and saved.
				switch (STB)
				{
					case SmartIntTextBox intTB:
						intTB.DataChangedEvent += _ => DataChanged = true;
						break;
					case SmartDoubleTextBox doubleTB:
						doubleTB.DataChangedEvent += _ => DataChanged = true;
						if (doubleTB.Name != "SDTB_AuxAbsEncFact")
						{
							doubleTB.DecPlaces = 4;
						}
						break;
				}
			}
			foreach (CheckBox CB in _CheckBoxes)
			{
				CB.Click += CheckB_Changed;
			}
		}

		public bool AreControlsValid()
		{
			// The last item counts as invalid, as does no selection: with 3 items, indexes -1 and
			// 2 both fail.
			var invalidCBoxes = _CBoxes.Where(d => d.SelectedIndex == -1 || d.SelectedIndex == d.Items.Count - 1);
			var invalidSTBs = _STBs.Where(d => !d.IsValid);
			// Only combo boxes and smart boxes are checked, and only smart boxes are marked red.
			foreach (SmartTextBox STB in invalidSTBs)
			{
				STB.BorderBrush = Brushes.Red;
			}
			return invalidCBoxes.Count() + invalidSTBs.Count() == 0;
		}

		public void ClearDataChanged()
		{
			foreach (Control ctrl in _AllControls)
			{
				Services.SetControlColorNotModified(ctrl);
			}
			DataChanged = false;
		}

		public void CleanAllControls()
		{
			foreach (ComboBox CB in _CBoxes)
			{
				CB.SelectedIndex = -1;
			}
			foreach (TextBox TB in _Tboxes)
			{
				TB.Text = "";
			}
			foreach (SmartTextBox STB in _STBs)
			{
				STB.ClearSTB();
			}
			foreach (CheckBox CB in _CheckBoxes)
			{
				CB.IsChecked = false;
			}
			// Setting the values above fires the change handlers and colours the controls, so the
			// marking is undone afterwards.
			ClearDataChanged();
		}

		public void LoadFromXML(string fileName)
		{
			try
			{
				var xmlNodes = new XmlHandler(fileName).GetXmlNodeByName(XmlRoot);
				// Exactly one root element must exist, and its children are matched to controls.
				if (xmlNodes.Count != 1)
				{
					throw new Exception(Local.InvalidXmlFormat);
				}
				foreach (XmlNode node in xmlNodes[0])
				{
					// A node with no matching control gives null and falls to the default case, so
					// it is ignored.
					Control ctrl = _AllControls.FirstOrDefault(d => d.Name == node.Name);
					switch (ctrl)
					{
						// A parse exception stops the loop, keeping the fields set so far, and
						// shows the dialog.
						case SmartTextBox STB:
							STB.SetDoubleValue(Double.Parse(node.InnerText));
							break;
						case TextBox TB:
							TB.Text = node.InnerText;
							break;
						case ComboBox CB:
							CB.SelectedIndex = Int32.Parse(node.InnerText);
							break;
						case CheckBox CB:
							CB.IsChecked = Boolean.Parse(node.InnerText);
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex)
			{
				ModalDialogHandler.Instance.Show("BRALAZA Panel Config", Local.Format(Local.FailedLoading_Par, ex.Message));
			}
		}

		public void SaveToXML(string fileName)
		{
			try
			{
				XmlTextWriterExt xmlWriter = new XmlTextWriterExt(fileName, XmlRoot);
				foreach (ComboBox CB in _CBoxes)
				{
					// Each value is written as a level-1 child of the root. Check boxes write
					// "True" or "False", which Boolean.Parse reads back.
					xmlWriter.WriteNode(CB.Name, CB.SelectedIndex.ToString(), 1, false);
				}
				foreach (CheckBox CB in _CheckBoxes)
				{
					xmlWriter.WriteNode(CB.Name, CB.IsChecked.ToString(), 1, false);
				}
				foreach (SmartTextBox STB in _STBs)
				{
					xmlWriter.WriteNode(STB.Name, STB.GetDoubleValue().ToString(), 1, false);
				}
				foreach (TextBox TB in _Tboxes)
				{
					xmlWriter.WriteNode(TB.Name, TB.Text, 1, false);
				}
				xmlWriter.EndDocument();
			}
			catch (Exception ex)
			{
				ModalDialogHandler.Instance.Show("BRALAZA Panel Config", Local.Format(Local.FailedSaving_Par, ex.Message));
			}
		}

		void CB_Changed(object sender, SelectionChangedEventArgs e)
		{
			((ComboBox)sender).Foreground = Commons.CLR_Blue;
			DataChanged = true;
		}

		void TB_Changed(object sender, TextChangedEventArgs e)
		{
			((TextBox)sender).Foreground = Commons.CLR_Blue;
			DataChanged = true;
		}

		/// <summary>
		/// Check boxes are marked through Background rather than Foreground.
		/// </summary>
		void CheckB_Changed(object sender, RoutedEventArgs e)
		{
			((CheckBox)sender).Background = Commons.CLR_Blue;
			DataChanged = true;
		}

		/// <summary>
		/// Walks the visual tree depth first. A matching child is still searched, so matching
		/// controls nested inside it are returned as well.
		/// </summary>
		private IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
		{
			if (depObj == null)
			{
				yield break;
			}
			// For a GroupBox, the walk continues from its Content instead of its own visual
			// children.
			if (depObj is GroupBox gbox)
			{
				depObj = gbox.Content as DependencyObject;
			}
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
				if (child is T t)
				{
					yield return t;
				}
				foreach (T childOfChild in FindVisualChildren<T>(child))
				{
					yield return childOfChild;
				}
			}
		}
	}
}
