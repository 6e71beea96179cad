/*
 * Shows and sets one bit of a numeric parameter through a checkbox. Init reads the parameter and
 * ticks the box from the selected bit. A click reads the value again, changes only that bit to
 * match the box and writes the whole value back, leaving the other bits as read. The outcome is
 * reported through ApplyEndedEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;

namespace ToolsLib.UserPanels
{
	/// <summary>
	/// Interaction logic for UserParamBit.xaml
	/// </summary>
	public partial class UserParamBit : UserControl, IMemberOfApplyAllGroup
	  {
	    private EntryData _ParamEntryData;
	    public EntryData ParamBitData
	    {
	      get { return _ParamEntryData; }
	      set
	      {
	        _ParamEntryData = value;
	        // Builds the name used in messages, e.g. Param "XY" with Index 2 gives "XY[2]"; an
	        // Index of 0 or less adds no brackets.
	        _Mnemonic = _ParamEntryData.Param;
	        if (_ParamEntryData.Index > 0)
	        {
	          _Mnemonic += "[" + _ParamEntryData.Index + "]";
	        }
	      }
	    }

      private string _Mnemonic = "";

	    private readonly APISendWrapper _SetOneMessage = new APISendWrapper(true);
	    public event Action<bool> ApplyEndedEvent;

	    public UserParamBit()
	    {
	      InitializeComponent();
	      _SetOneMessage.ServiceEndedEvent += SetOneMessageOnServiceEndedEvent;
	      _SetOneMessage.ErrorEvent += (sender, args) => ApplyEndedEvent?.Invoke(false);
	    }

      /// <summary>
      /// this is a refresh. get the variable and show its bit.
      /// </summary>
      public void Init()
      {
        // A separate wrapper, so read replies never reach the set handler.
        APISendWrapper _GetBit = new APISendWrapper(true);
        _GetBit.ServiceEndedEvent += InitOneMessageOnServiceEndedEvent;
        _GetBit.SendMessage(ParamBitData.CustomAxis, _Mnemonic);
      }

      public void Apply()
      {
        _SetOneMessage.SendMessage(_ParamEntryData.CustomAxis, _Mnemonic);
      }

	    private void InitOneMessageOnServiceEndedEvent(object s, SyvaZoEventArgs e)
	    {
	      int val;
	      if (!int.TryParse(e.MsgReceived, out val))
	      {
	        return;
	      }
	      // E.g. a value of 6 with SelectedBit 1 gives (6 >> 1) & 1 = 1, so the box is ticked.
	      bool isReqBitOn = ((val >> ParamBitData.SelectedBit) & 1) == 1;
	      Dispatcher.BeginInvoke(DispatcherPriority.Normal,
	                             new Action(() => CHECKB_SetBit.IsChecked = isReqBitOn));
	    }
	    
	    private void CHECKB_SetBit_OnClick(object sender, RoutedEventArgs e)
	    {
        Apply();
      }

	    /// <summary>
	    /// This is a read-set message
	    /// we asked for a bit to be set/reset.
	    /// We got a current status, so we update the bit - and send it back to be set.
	    /// </summary>
	    private void SetOneMessageOnServiceEndedEvent(object s, SyvaZoEventArgs e)
	    {
	      int currentValue;
	      if (!int.TryParse(e.MsgReceived, out currentValue))
	      {
          // A reply that isn't an integer ends the apply and is reported as success.
          ApplyEndedEvent?.Invoke(true);
	        return;
	      }
	      bool isSetBit = false;
	      // Invoke waits until the UI thread has read the checkbox, so isSetBit is filled before
	      // it is used below.
	      Dispatcher.Invoke(DispatcherPriority.Normal,
	                            new Action(() => isSetBit = CHECKB_SetBit.IsChecked == true));
	      int bitMask = 1 << _ParamEntryData.SelectedBit;
	      // E.g. a current value of 5 gives 7 when bit 1 is set, and 4 when bit 0 is cleared.
	      currentValue = isSetBit ? currentValue | bitMask : currentValue & ~bitMask;
	      _SetOneMessage.SendMessage(_ParamEntryData.CustomAxis, _Mnemonic + "=" + currentValue);
      }
	  }
}
