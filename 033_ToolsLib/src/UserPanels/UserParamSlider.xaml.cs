/*
 * Edits one integer parameter with a slider kept in step with a text box. Releasing the slider's
 * left mouse button writes the value through ApplySmartIntTextBox, scaled by the entry's gain and
 * offset, and the result is passed on through ApplyEndedEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GeneralComms;

namespace ToolsLib.UserPanels
{
  public partial class UserParamSlider : UserControl, IMemberOfApplyAllGroup
  {
    public EntryData SliderParamData { get; set; }

    /// <summary>
    /// Guard flags that stop the slider and the text box from updating each other in a loop.
    /// </summary>
    private bool _ValueChangedFromCtrlr;
    private bool _ValueChangedFromSlider;

    public UserParamSlider()
    {
      InitializeComponent();
      // Wheel and key input are swallowed, so neither can move the slider.
      SLIDER_Param.MouseWheel += (sender, args) => args.Handled = true;
      SLIDER_Param.PreviewKeyDown += (sender, args) => args.Handled = true;
    }

    public void Apply()
    {
      ApplySmartIntTextBox apply = new ApplySmartIntTextBox();
      apply.ApplyEndedEvent += isSuccess => ApplyEndedEvent?.Invoke(isSuccess);
      apply.ApplyParam(SliderParamData.CustomAxis, SITB_Param, SliderParamData.Gain, SliderParamData.Offset);
    }

    public event Action<bool> ApplyEndedEvent;

    public void CancelParam()
    {
      CancelSmartIntTextBox cancel = new CancelSmartIntTextBox();
      cancel.CancelParam(SliderParamData.CustomAxis, SITB_Param, SliderParamData.Gain, SliderParamData.Offset);
    }

    private void SLIDER_Param_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      Apply();
    }

    #region keep Slider synced with text box

    private void SLIDER_Param_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      if (_ValueChangedFromCtrlr)
      {
        return;
      }
      _ValueChangedFromSlider = true;
      // E.g. a slider value of 12.6 shows as "13".
      SITB_Param.Text = ((int) Math.Round(SLIDER_Param.Value)).ToString();
      _ValueChangedFromSlider = false;
    }

    private void SITB_Param_OnTextChanged(object sender, TextChangedEventArgs e)
    {
      if (_ValueChangedFromSlider)
      {
        return;
      }
      _ValueChangedFromCtrlr = true;
      // Out-of-range text clamps the slider but leaves the text as typed, e.g. 150 with a maximum
      // of 100 puts the slider at 100.
      if (SITB_Param.Value < SLIDER_Param.Minimum)
      {
        SLIDER_Param.Value = SLIDER_Param.Minimum;
      }
      else if (SITB_Param.Value > SLIDER_Param.Maximum)
      {
        SLIDER_Param.Value = SLIDER_Param.Maximum;
      }
      else
      {
        SLIDER_Param.Value = SITB_Param.Value;
      }
      _ValueChangedFromCtrlr = false;
    }
    #endregion
  }
}
