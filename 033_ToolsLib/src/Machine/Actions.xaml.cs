/*
 * Shows one button per configured action and runs the clicked action's commands on the connected
 * axis. A click disables the panel and may first read a condition value, whose reply arrives in
 * GotConditionValue. It then hands the command list to the bulk sender. The panel is re-enabled
 * when sending ends, a send fails or the condition is refused, so _ClickedButtonIndex stays fixed
 * while the reply is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using ToolsLib.Machine.Admin;

namespace ToolsLib.Machine
{
  public partial class Actions : UserControl
  {
    /// <summary>
    /// Axis prefix that replaces a leading "?" in a command or condition parameter.
    /// </summary>
    public string Axis { get; set; }
    
    private List<ActionSetupData> _ActionsData;
    private const string IndexStr = "Index";
    /// <summary>
    /// Index of the action being run, shared between the click handler and the condition reply.
    /// </summary>
    private int _ClickedButtonIndex;

    private readonly APISendWrapper _GetCondition = new APISendWrapper(true);
    private readonly BulkSender _CommandListSender = new BulkSender(true);

    public Actions()
    {
      InitializeComponent(); 
      // Stays disabled until Connect supplies an axis.
      this.IsEnabled = false;
      _GetCondition.ErrorEvent += EnableControl;
      _GetCondition.ServiceEndedEvent += GotConditionValue;
      _CommandListSender.OnDone += (r, e) => EnableControl(this, new SimpleEvent_EventArgs());
    }

    public void SetData(List<ActionSetupData> actionsData)
    {
      _ActionsData = actionsData;
      SP_Actions.Children.Clear();
      for (int i = 0; i < actionsData.Count; i++)
      {
        ActionSetupData actionData = actionsData[i];
        Button button = new Button()
                        {
                          Content = actionData.Label,
                          Margin = new Thickness(5),
                          Name = string.Format("{0}{1}", IndexStr, i),
                          ToolTip = "Action: " + actionData .Command + "; " +
                          ((actionData.Condition != null) ?  "\nCondition: " + actionData.Condition.Description + ";" : "")
                        };
        button.Click += HandleCommand;
        SP_Actions.Children.Add(button);
      }
    }

    public void Connect(string axis )
    {
      Axis = axis;
      this.IsEnabled = true;
    }

    public void Disconnect()
    {
      this.IsEnabled = false;
    }
    
    private void HandleCommand(object sender, RoutedEventArgs args)
    {
      Button clickedButton = (Button)sender;
      _ClickedButtonIndex = int.Parse(clickedButton.Name.Remove(0, IndexStr.Length));
      this.IsEnabled = false;

      if (_ActionsData[_ClickedButtonIndex].Condition != null)
      {
        // A leading "?" means the query is sent for the current axis without the "?"; any other
        // parameter is sent unchanged.
        if (_ActionsData[_ClickedButtonIndex].Condition.Parameter.StartsWith("?"))
        {
          _GetCondition.SendMessage(Axis, _ActionsData[_ClickedButtonIndex].Condition.Parameter.Remove(0, 1));
          return;
        }
        _GetCondition.SendMessageAsIs(_ActionsData[_ClickedButtonIndex].Condition.Parameter);
        return;
      }
      SendCommand();
    }

    private void GotConditionValue(object sender, SyvaZoEventArgs args)
    {
      LogicCondition condition = _ActionsData[_ClickedButtonIndex].Condition;
      if (!condition.IsConditionMet(args.MsgReceived))
      {
        ModalDialogHandler.Instance.Show(User.ToolNameL, "Can't execute: Action Condition: " + condition.Description + " isn't met!");
        // Re-enabled here because no commands are sent, so OnDone will not fire.
        EnableControl(null, null);
        return;
      }
      SendCommand();
    }
    
    private void SendCommand()
    {
      // Splits the command into separate messages and drops the empty pieces left by repeated or
      // trailing delimiters.
      List<string> commands = _ActionsData[_ClickedButtonIndex].Command.Split(ActionSetupData.ActionDelim,
                              StringSplitOptions.RemoveEmptyEntries).ToList();
      for (int i = 0; i < commands.Count; i++)
      {
        if (commands[i].StartsWith("?"))
        {
          // Puts the axis in place of the "?", e.g. Axis "A" and "?MO=1" give "AMO=1".
          commands[i] = Axis + commands[i].Remove(0, 1);
        }
        
      }
      _CommandListSender.Send(commands);
    }

    /// <summary>
    /// Enable the control again after the commands ended or an error happened.
    /// Error messages were already shown. 
    /// </summary>
    private void EnableControl(object sender, SimpleEvent_EventArgs args)
    {
      // Goes through the dispatcher so the change runs on the UI thread, whichever thread raised
      // the event.
      Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>  this.IsEnabled = true));
    }

  }
}
