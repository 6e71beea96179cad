/*
 * Edits the list of action buttons. The list manager shows its items in CTRL_ListView. When asked
 * for a new item, it gets one built from the label, command and optional condition fields.
 * Selecting an item copies it back into those fields. SetData loads a list into the manager, and
 * GetData reads it back as ActionSetupData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PCSuiteControls;
using PCSuiteControls.ListManager;
using PCSuiteCommons;

namespace ToolsLib.Machine.Admin
{
	public partial class ActionSetup
	{
		private readonly ListManagerModel _ListManager = new ListManagerModel(int.MaxValue);

		public ActionSetup()
		{
			InitializeComponent();
			CTRL_ListView.DataContext = _ListManager;

			_ListManager.RequestItemToAdd += RequestItemToAdd;
			_ListManager.SelectedItemChanged += SelectedItemChanged;
		}

		public List<ActionSetupData> GetData()
		{
			return _ListManager.GetCastedItemsList<ActionSetupData>();
		}

		public void SetData(List<ActionSetupData> data)
		{
			_ListManager.InitList(data);
		}

		/// <summary>
		/// Checks the label, then the command, then the condition fields (only when the condition
		/// box is checked), and stops at the first error. On an error it shows the message and
		/// returns null instead of an item.
		/// </summary>
		private object RequestItemToAdd()
		{
			var errMsg = "";
			if (string.IsNullOrEmpty(TBOX_Label.Text))
			{
				errMsg = "Invalid Action label";
			}
			else if (string.IsNullOrEmpty(TBOX_Command.Text))
			{
				errMsg = "Invalid Action commands sequence";
			}
			else if (CHECKB_Condition.IsChecked == true)
			{
				// IsValid reports a problem as a non-empty message; an empty result lets the item
				// be built.
				errMsg = LogicCondition.IsValid(TBOX_Parameter.Text, HexTB_Mask.Text, SITB_Target.Text);
			}

			if (!string.IsNullOrEmpty(errMsg))
			{
				ModalDialogHandler.Instance.Show(User.ToolNameL, errMsg);
				return null;
			}
			var item = new ActionSetupData { Label = TBOX_Label.Text, Command = TBOX_Command.Text };
			if (CHECKB_Condition.IsChecked == true)
			{
				item.Condition = new LogicCondition
				{
					Parameter = TBOX_Parameter.Text,
					Mask = HexTB_Mask.Value,
					CondLogic = LogicCondition.GetEnumByInt(CBOX_Logic.SelectedIndex),
					TargetValue = SITB_Target.Value
				};
			}
			return item;
		}

		private void SelectedItemChanged(object item)
		{
			var data = (ActionSetupData)item;
			if (data == null) return;

			TBOX_Label.Text = data.Label;
			TBOX_Command.Text = data.Command;
			// Without a condition, only the box is unchecked; the parameter, mask, logic and
			// target fields keep whatever the previously selected item left in them.
			if (data.Condition == null)
			{
				CHECKB_Condition.IsChecked = false;
				return;
			}

			CHECKB_Condition.IsChecked = true;
			TBOX_Parameter.Text = data.Condition.Parameter;
			HexTB_Mask.Value = data.Condition.Mask;
			CBOX_Logic.SelectedIndex = data.Condition.LogicCboxIndex;
			SITB_Target.Value = data.Condition.TargetValue;
		}
	}
}
