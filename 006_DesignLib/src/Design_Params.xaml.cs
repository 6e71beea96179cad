/*
 * Edits controller gains and feed-forward values through rows of SmartFreeTextBox fields, one
 * Canvas per parameter, and moves them between those fields, DesignControlSet string lists,
 * ControlParams records and the flat ControlParamsList of mnemonic-to-field bindings.
 * SetControlParametersType sets the PIV and force flags and shows the matching panels.
 * InitControlParams, run from it and from Connect, rebuilds every field row and the binding list
 * from those flags, so every other public method reads or writes only the rows the flags enable.
 * PIV rows hold one field per parameter set and force rows hold a single field, which is why the
 * force paths fall back to index 0. Field edits reach the owner through the DataChanged and
 * OnSaveAndRecalc callbacks.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter;
using Charter.Design;
using GeneralComms;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TuningLib.PIV;
using DesignControlSet = Charter.Design.DesignControlSet;

namespace DesignLib
{
    /// <summary> User control for displaying and editing control parameters's values</summary>
    public partial class Design_Params : StyledUserControl
    {
        public static readonly string NotSupportedStr = Local.NotSupportedStr;
        public Action OnSaveAndRecalc { get; set; }
        public Action DataChanged { get; set; }
        public CtrlParamsTypes Type { get; }
        /// <summary>
        /// Selects which parameter block of a DesignControlSet the PIV rows map to; it follows the
        /// gantry flag from SetControlParametersType, not the constructor's Type.
        /// </summary>
        private CtrlParamsTypes PivOrGantry => _IsGantry ? CtrlParamsTypes.Gantry : CtrlParamsTypes.PIV;
        /// <summary>
        /// Bindings in creation order: each of the six PIV parameters adds one entry per set (all
        /// PosGain entries, then all PosKi entries, and so on), followed by one entry per force
        /// parameter; rebuilt whenever InitControlParams runs.
        /// </summary>
        public List<MsgToControlArgs> ControlParamsList { get; } = new List<MsgToControlArgs>();
        public const string ParamsStr = "Design Parameters";
        private bool _IsForce;
        /// <summary>
        /// Set to the inverse of about.IsForce, while _IsForce follows IsForceAny, so both flags
        /// can be true; both sections then show and take part in every read and write.
        /// </summary>
        private bool _NeedPIV;
        private bool _IsGantry;
        /// <summary>
        /// The order must match the CreateGroup calls in InitControlParams, because ParamsBySet
        /// indexes ControlParamsList by position in this list.
        /// </summary>
        private List<Canvas> _ParamsCanvases; // The canvases contained within this user control (active)
        private List<Canvas> _ParamsCanvasesFrc;
        #region Initialization

        public Design_Params(CtrlParamsTypes type)
		{
            Type = type;
            InitializeComponent();
            _ParamsCanvases = new List<Canvas>
            {
                CANVAS_PosGain, CANVAS_PosKi, CANVAS_AccFFW,
                CANVAS_VelFFW, CANVAS_VelGain, CANVAS_VelKi,
            };
            _ParamsCanvasesFrc = new List<Canvas>
            {
                CANVAS_ForceGain, CANVAS_ForceKi, CANVAS_ForceFFW,
                CANVAS_ForceVelFFW, CANVAS_ForceKd, CANVAS_ForceFFWP
            };
            // The force velocity feed-forward row is always hidden, but its canvas stays in
            // _ParamsCanvasesFrc and is still filled, read and validated like the others.
            C_ForceVelFFW.Visibility = Visibility.Collapsed;
        }
        public void Connect()
        {
            // A row is collapsed when ControlParamsHandler reports the parameter as unsupported;
            // its canvas still gets fields and bindings from InitControlParams.
            C_PosKi.Visibility = ControlParamsHandler.PosKiSupported ? Visibility.Visible : Visibility.Collapsed;
            C_ForceFFWP.Visibility = ControlParamsHandler.ForceFFWPSupported ? Visibility.Visible : Visibility.Collapsed;
            InitControlParams();
            // The feed-forward note names VelTrackFact only when that mnemonic exists in the
            // message container; otherwise an empty string fills its placeholder.
            bool hasVTF = CommAPIWrapper.MessagesContainer.Contains("VelTrackFact");
            string vtfStr = hasVTF ? Local.Format(Local.DesignMain_VelTrackFactor, "VelTrackFact") : "";
            TBLOCK_FfwNote.Text = Local.Format(Local.DesignMain_FfwNote, vtfStr);
        }

        /// <summary>
        /// Rebuilds the rows after the flags change; before the first call both flags are false, so
        /// InitControlParams creates nothing and every flag-guarded method does nothing.
        /// </summary>
        public void SetControlParametersType(GraphAboutData about)
        {
            _IsGantry = about.IsGantry;
            _IsForce = about.IsForceAny;
            _NeedPIV = !about.IsForce;
            SP_PIV.Visibility = _NeedPIV ? Visibility.Visible : Visibility.Collapsed;
            SP_Frc.Visibility = _IsForce ? Visibility.Visible : Visibility.Collapsed;
            InitControlParams();
        }
        /// <summary>
        /// Undoes the row hiding done by Connect; fields and bindings are left as they are.
        /// </summary>
        public void Disconnect()
        {
            C_PosKi.Visibility = Visibility.Visible;
            C_ForceFFWP.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Copies set 1's value to every other set in each enabled row, then fires DataChanged once
        /// for the whole batch; force rows have a single field and so stay unchanged.
        /// </summary>
        public void CopyFirstToAll()
        {
            if (_NeedPIV)
                CopyFirstToAll(_ParamsCanvases);
            if (_IsForce)
                CopyFirstToAll(_ParamsCanvasesFrc);
            DataChanged?.Invoke();
        }

        /// <summary>
        /// The labels are cleared first, so switching scaling never leaves a stale hint, and any
        /// scaling other than the two handled leaves all labels empty. Only the displayed divisor
        /// changes, never a field value; for example, ZENTETOR shows "/1000" beside position
        /// gain and "/1000000" beside acceleration feed-forward.
        /// </summary>
        public void SetScaling(DesignControllerData.ScalingTypes scaling)
        {
            LBL_PosGainScale.Content = "";
            LBL_PosKiScale.Content = "";
            LBL_AccFFWScale.Content = "";
            LBL_VelFFWScale.Content = "";
            LBL_VelGainScale.Content = "";
            LBL_VelKiScale.Content = "";
            if (scaling == DesignControllerData.ScalingTypes.ZENTETOR)
            {
                LBL_PosGainScale.Content = string.Format("/{0}", 1000);
                LBL_AccFFWScale.Content = string.Format("/{0}", 1000000);
                LBL_VelFFWScale.Content = string.Format("/{0}", 1000000);
                LBL_VelGainScale.Content = string.Format("/{0}", 1000);
                return;
            }
            if (scaling==DesignControllerData.ScalingTypes.OFR)
            {
                LBL_PosGainScale.Content = string.Format("/{0}", 1000);
                LBL_VelKiScale.Content = string.Format("/{0}", 1000);
            }
        }
        /// <summary>
        /// Returns one set's bindings. The PIV entry for parameter i sits at the field count of the
        /// rows before it plus activeSet, so with five fields per row velocity gain (i = 4) of set 2
        /// is entry 22. Force entries follow all PIV entries when PIV rows exist, and start at 0
        /// otherwise; activeSet is zero-based.
        /// </summary>
        public List<MsgToControlArgs> ParamsBySet(int activeSet)
        {
            List<MsgToControlArgs>  pcl = new List<MsgToControlArgs>();
            if (_NeedPIV)
            {
                int offset = 0;
                for (int iParam = 0; iParam < _ParamsCanvases.Count; iParam++)
                {
                     pcl.Add(ControlParamsList[offset + activeSet]);
                     offset += _ParamsCanvases[iParam].Children.Count;
                }
            }
            if (_IsForce)
            {
                int start = _NeedPIV ? _ParamsCanvases.Sum(c => c.Children.Count) : 0;
                for (int iParam = 0; iParam < _ParamsCanvasesFrc.Count; iParam++)
                {
                    // Each force parameter has one entry, so these are taken in order whatever
                    // activeSet is.
                    pcl.Add(ControlParamsList[start + iParam]);
                }
            }
            return pcl;
        }

        /// <summary>
        /// Builds one line per parameter whose loaded list holds more values than its row has
        /// fields; an empty result means every loaded value fits.
        /// </summary>
        public string GetBadParamsStr(DesignControlSet dcs)
        {
            string badParamsStr = "";
            if (_NeedPIV)
            {
                DesignControlSetParams pp = dcs.Params(PivOrGantry);
                badParamsStr += BadParamStr(CANVAS_PosGain, pp.PosGainList, "position PI, gain");
                badParamsStr += BadParamStr(CANVAS_PosKi, pp.PosKiList, "position PI, integral");
                badParamsStr += BadParamStr(CANVAS_AccFFW, pp.AccFFWList, "Accel. FFW");
                badParamsStr += BadParamStr(CANVAS_VelFFW, pp.VelFFWList, "Vel. FFW");
                badParamsStr += BadParamStr(CANVAS_VelGain, pp.VelGainList, "velocity PI, gain");
                badParamsStr += BadParamStr(CANVAS_VelKi, pp.VelKiList, "velocity PI, integral");
            }
            if (_IsForce)
            {
                // Force values live in the generic slots of ParamsF: gain in PosGain, integral in
                // PosKi, FFW in AccFFW, velocity FFW in VelFFW, derivative in VelGain and position
                // FFW in VelKi; InitControlParams, FillUIFromParameters and FillParametersFromUI
                // use the same mapping.
                DesignControlSetParams pf = dcs.ParamsF;
                badParamsStr += BadParamStr(CANVAS_ForceGain, pf.PosGainList, "force PID, gain");
                badParamsStr += BadParamStr(CANVAS_ForceKi, pf.PosKiList, "force PID, integral");
                badParamsStr += BadParamStr(CANVAS_ForceFFW, pf.AccFFWList, "force FFW");
                badParamsStr += BadParamStr(CANVAS_ForceVelFFW, pf.VelFFWList, "force Vel. FFW");
                badParamsStr += BadParamStr(CANVAS_ForceKd, pf.VelGainList, "force PID, derivative");
                badParamsStr += BadParamStr(CANVAS_ForceFFWP, pf.VelKiList, "force FFW, position");
            }
            return badParamsStr;
        }

        /// <summary>
        /// Returns the names of the fields in set currSet that hold invalid text, one per line, or
        /// an empty string when all are valid.
        /// </summary>
        public string AreParamsGood(int currSet) // For simulation, math. model, matlab exporter
        {
            string invalidStr = "";
            if (_NeedPIV)
            {
                invalidStr += InvalidParam(CANVAS_PosGain, currSet, "position PI, gain");
                invalidStr += InvalidParam(CANVAS_PosKi, currSet, "position PI, integral");
                invalidStr += InvalidParam(CANVAS_AccFFW, currSet, "Accel. FFW");
                invalidStr += InvalidParam(CANVAS_VelFFW, currSet, "Vel. FFW");
                invalidStr += InvalidParam(CANVAS_VelGain, currSet, "velocity PI, gain");
                invalidStr += InvalidParam(CANVAS_VelKi, currSet, "velocity PI, integral");
            }
            if (_IsForce) // Only one set for Force
            {
                currSet = 0;
                invalidStr += InvalidParam(CANVAS_ForceGain, currSet, "force PID, gain");
                invalidStr += InvalidParam(CANVAS_ForceKi, currSet, "force PID, integral");
                invalidStr += InvalidParam(CANVAS_ForceFFW, currSet, "force FFW");
                invalidStr += InvalidParam(CANVAS_ForceVelFFW, currSet, "force Vel. FFW");
                invalidStr += InvalidParam(CANVAS_ForceKd, currSet, "force PID, derivative");
                invalidStr += InvalidParam(CANVAS_ForceFFWP, currSet, "force Pos. FFW");
            }
            return invalidStr;
        }

        /// <summary>
        /// Writes one ControlParams record into set currSet. Through SetValueToSTB, a value of -1
        /// leaves a field as it is, except that an invalid field is first reset to 0.
        /// </summary>
        public void SetCurrentParamsSet(int currSet, ControlParams p) // For simulation for Opt off
        {
            if (_NeedPIV)
            {
                SetValueToSTB(CANVAS_PosGain.Children[currSet], p.PosGain);
                SetValueToSTB(CANVAS_PosKi.Children[currSet], p.PosKi);
                SetValueToSTB(CANVAS_AccFFW.Children[currSet], p.AccFFW);
                SetValueToSTB(CANVAS_VelFFW.Children[currSet], p.VelFFW);
                SetValueToSTB(CANVAS_VelGain.Children[currSet], p.VelGain);
                SetValueToSTB(CANVAS_VelKi.Children[currSet], p.VelKi);
            }
            if (_IsForce)
            {
                currSet = 0;
                SetValueToSTB(CANVAS_ForceGain.Children[currSet], p.ForceGain);
                SetValueToSTB(CANVAS_ForceKi.Children[currSet], p.ForceKi);
                SetValueToSTB(CANVAS_ForceFFW.Children[currSet], p.ForceFFW);
                SetValueToSTB(CANVAS_ForceVelFFW.Children[currSet], p.ForceVelFFW);
                SetValueToSTB(CANVAS_ForceKd.Children[currSet], p.ForceKd);
                SetValueToSTB(CANVAS_ForceFFWP.Children[currSet], p.ForceFFWP);
            }
        }

        /// <summary>
        /// Reads set currSet into a new ControlParams, with an invalid field returned as -1;
        /// parameters of a disabled section are not assigned. GetCtrlParam clamps force rows to
        /// their single field, so every set number yields the same force values.
        /// </summary>
        public ControlParams GetCurrentParamsSet(int currSet) // For simulation, math. model, matlab exporter
        {
            ControlParams p = new ControlParams();
            if (_NeedPIV)
            {
                p.PosGain = GetCtrlParam(CANVAS_PosGain, currSet);
                p.PosKi = GetCtrlParam(CANVAS_PosKi, currSet);
                p.AccFFW = GetCtrlParam(CANVAS_AccFFW, currSet);
                p.VelFFW = GetCtrlParam(CANVAS_VelFFW, currSet);
                p.VelGain = GetCtrlParam(CANVAS_VelGain, currSet);
                p.VelKi = GetCtrlParam(CANVAS_VelKi, currSet);
            }
            if (_IsForce) // Single set for Force... but simulator call for all sets...
            {
                p.ForceGain = GetCtrlParam(CANVAS_ForceGain, currSet);
                p.ForceKi = GetCtrlParam(CANVAS_ForceKi, currSet);
                p.ForceFFW = GetCtrlParam(CANVAS_ForceFFW, currSet);
                p.ForceVelFFW = GetCtrlParam(CANVAS_ForceVelFFW, currSet);
                p.ForceKd = GetCtrlParam(CANVAS_ForceKd, currSet);
                p.ForceFFWP = GetCtrlParam(CANVAS_ForceFFWP, currSet);
            }
            return p;
        }

        /// <summary>
        /// Loads the string lists into the rows; values beyond a row's field count are dropped here
        /// and reported by GetBadParamsStr.
        /// </summary>
        public void FillUIFromParameters(DesignControlSet dcs)
        {
            if (_NeedPIV)
            {
                DesignControlSetParams pp = dcs.Params(PivOrGantry);
                SetParamsListToCanvas(CANVAS_PosGain, pp.PosGainList);
                SetParamsListToCanvas(CANVAS_PosKi, pp.PosKiList);
                SetParamsListToCanvas(CANVAS_AccFFW, pp.AccFFWList);
                SetParamsListToCanvas(CANVAS_VelFFW, pp.VelFFWList);
                SetParamsListToCanvas(CANVAS_VelGain, pp.VelGainList);
                SetParamsListToCanvas(CANVAS_VelKi, pp.VelKiList);
            }
            if (_IsForce)
            {
                DesignControlSetParams pf = dcs.ParamsF;
                SetParamsListToCanvas(CANVAS_ForceGain, pf.PosGainList);
                SetParamsListToCanvas(CANVAS_ForceKi, pf.PosKiList);
                SetParamsListToCanvas(CANVAS_ForceFFW, pf.AccFFWList);
                SetParamsListToCanvas(CANVAS_ForceVelFFW, pf.VelFFWList);
                SetParamsListToCanvas(CANVAS_ForceKd, pf.VelGainList);
                SetParamsListToCanvas(CANVAS_ForceFFWP, pf.VelKiList);
            }
        }

        /// <summary>
        /// Appends each field's current value as text to the matching list, so any entries already
        /// in a list stay in front of them.
        /// </summary>
        public void FillParametersFromUI(DesignControlSet dcs)
        {
            if (_NeedPIV)
            {
                DesignControlSetParams pp = dcs.Params(PivOrGantry);
                FillListFromCanvas(pp.PosGainList, CANVAS_PosGain);
                FillListFromCanvas(pp.PosKiList, CANVAS_PosKi);
                FillListFromCanvas(pp.AccFFWList, CANVAS_AccFFW);
                FillListFromCanvas(pp.VelFFWList, CANVAS_VelFFW);
                FillListFromCanvas(pp.VelGainList, CANVAS_VelGain);
                FillListFromCanvas(pp.VelKiList, CANVAS_VelKi);
            }
            if (_IsForce)
            {
                DesignControlSetParams pf = dcs.ParamsF;
                FillListFromCanvas(pf.PosGainList, CANVAS_ForceGain);
                FillListFromCanvas(pf.PosKiList, CANVAS_ForceKi);
                FillListFromCanvas(pf.AccFFWList, CANVAS_ForceFFW);
                FillListFromCanvas(pf.VelFFWList, CANVAS_ForceVelFFW);
                FillListFromCanvas(pf.VelGainList, CANVAS_ForceKd);
                FillListFromCanvas(pf.VelKiList, CANVAS_ForceFFWP);
            }
        }
        /// <summary>
        /// Resets the foreground of each enabled field; CreateGroup carries foregrounds across
        /// rebuilds, so the marking stays until this runs.
        /// </summary>
        public void ClearChangedStatus()
        {
            if (_NeedPIV)
                ClearChangedStatus(_ParamsCanvases);
            if (_IsForce)
                ClearChangedStatus(_ParamsCanvasesFrc);
        }
        public void Clear()
		{
            if (_NeedPIV)
                Clear(_ParamsCanvases);
            if (_IsForce)
                Clear(_ParamsCanvasesFrc);
        }
        #endregion Initialization

        #region Methods

        /// <summary>
        /// Rebuilds fields and bindings for the enabled sections in the fixed order that
        /// _ParamsCanvases, _ParamsCanvasesFrc and ParamsBySet rely on; PIV rows are arrays with
        /// one field per set, and force rows hold single fields.
        /// </summary>
        private void InitControlParams()
        {
            ControlParamsList.Clear();
            if (_NeedPIV)
            {
                DesignControlSetParams dcsp = new DesignControlSetParams(Type); // Type is fixed in X && Y (PIV or Gantry)
                CreateGroup(dcsp.PosGain, Local.Format(Local.GainControlFilter, "Position"), CANVAS_PosGain, true);
                CreateGroup(dcsp.PosKi, Local.Format(Local.IntegralControlFilter, "Position"), CANVAS_PosKi, true);
                CreateGroup(dcsp.AccFFW, Local.Format(Local.FeedForward, "Acceleration"), CANVAS_AccFFW, true);
                CreateGroup(dcsp.VelFFW, Local.Format(Local.FeedForward, "Velocity"), CANVAS_VelFFW, true);
                CreateGroup(dcsp.VelGain, Local.Format(Local.PIControlFilter, "Velocity"), CANVAS_VelGain, true);
                CreateGroup(dcsp.VelKi, Local.Format(Local.PIIntegralControlFilter, "Velocity"), CANVAS_VelKi, true);
            }
            if(_IsForce)
            {
                DesignControlSetParams dcspf = new DesignControlSetParams(CtrlParamsTypes.Force);
                CreateGroup(dcspf.PosGain, Local.Format(Local.GainControlFilter, "Force"), CANVAS_ForceGain, false);
                CreateGroup(dcspf.PosKi, Local.Format(Local.IntegralControlFilter, "Force"), CANVAS_ForceKi, false);
                CreateGroup(dcspf.AccFFW, Local.Format(Local.FeedForward, "Force"), CANVAS_ForceFFW, false);
                CreateGroup(dcspf.VelFFW, Local.Format(Local.FeedForward, "Force Velocity"), CANVAS_ForceVelFFW, false);
                CreateGroup(dcspf.VelGain, Local.Format(Local.DerivativeControlFilter, "Force"), CANVAS_ForceKd, false);
                CreateGroup(dcspf.VelKi, Local.Format(Local.FeedForward, "Position"), CANVAS_ForceFFWP, false);
            }
        }
        /// <summary>
        /// Replaces one row's fields while keeping the values already entered. A single value gets
        /// 1 field; an array gets 5 fields, or MaxArrayIndex fields when the message container
        /// knows the mnemonic.
        /// </summary>
        private void CreateGroup(string mnemonic, string toolTip, Canvas canvas, bool isArray) 
        {
            // Start/Keep track on old values
            int elem = 1;
            MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(mnemonic);
            if (isArray)
            {
                elem = 5;
                if (md != null)
                    elem = md.MaxArrayIndex;
            }
            // The old fields are captured before the canvas is cleared; the cast requires every
            // child to be a SmartFreeTextBox.
            List<SmartFreeTextBox> sitbs = canvas.Children.Cast<object>().Select(sitb => (SmartFreeTextBox)sitb).ToList();
            canvas.Children.Clear();
            double left = 0;
            for (int index1 = 0; index1 < elem; index1++)
            {
                // Array bindings are one-based: for a mnemonic M, field 0 binds M[1] and field 4
                // binds M[5].
                string mn = isArray ? string.Format("{0}[{1}]", mnemonic, index1 + 1) : mnemonic;
                var stb = new SmartFreeTextBox
                {
                    Width = 65,
                    ToolTip = mn + "; " + toolTip,
                    IsPosOnly = true
                };
                // Value and foreground carry over only for a known mnemonic and only up to the old
                // field count; any further fields start empty.
                if (md != null && index1 < sitbs.Count) // Restore old values
                {
                    stb.SetDoubleValue(sitbs[index1].Value);
                    stb.Foreground = sitbs[index1].Foreground;
                }
                // Fields are 65 wide with a 10 gap, so they sit at 0, 75, 150, 225 and 300, and
                // five fit within the 375-wide canvas.
                Canvas.SetLeft(stb, left);
                canvas.Children.Add(stb);
                left += stb.Width + 10;
                stb.ApplyFieldEvent += _ =>
                {
                        OnSaveAndRecalc?.Invoke();
                };
                stb.DataChangedEvent += _ => { DataChanged?.Invoke(); };
                // A mnemonic unknown to the message container still gets a field and a binding,
                // but the binding is excluded from upload and download.
                var mtc = new MsgToControlArgs(mn, stb, null) { DontUpload = md == null, DontDownload = md == null };
                ControlParamsList.Add(mtc);
            }
        }
        private static string InvalidParam(Canvas canvas, int idx, string who)
        {
            return ((SmartFreeTextBox)canvas.Children[idx]).IsValid ? "" : who + "\n";
        }
        /// <summary>
        /// With 5 fields and 7 loaded values, the message names position 6 as the first unsupported
        /// value out of 7; with 7 or more fields it returns an empty string.
        /// </summary>
        private static string BadParamStr(Canvas canvas, List<string> p, string who)
        {
            if (canvas.Children.Count >= p.Count)
                return "";
            return Local.Format(Local.LoadedParameters, who, 
                canvas.Children.Count + 1, p.Count, NotSupportedStr) + "\n";
        }
        private static void FillListFromCanvas(List<string> list, Canvas canvas)
        {
            foreach (SmartFreeTextBox sitb in canvas.Children)
                list.Add(sitb.Value.ToString());
        }
        /// <summary>
        /// Clamps the set index to the last field, so a force row with one field answers every set
        /// from field 0; invalid text comes back as -1, which SetValueToSTB treats as no value.
        /// </summary>
        private static double GetCtrlParam(Canvas canvas, int currSet) // For simulation, math. model, matlab exporter
        {
            currSet = Math.Min(currSet, canvas.Children.Count - 1);// Force has only 1 set
            SmartFreeTextBox p = (SmartFreeTextBox)canvas.Children[currSet];
            return p.IsValid ? p.Value : -1;
        }
        /// <summary>
        /// Copying starts at index 1, so a row with a single field is left as it is.
        /// </summary>
        private static void CopyFirstToAll(List<Canvas> pc)
        {
            foreach (Canvas canvas in pc)
            {
                double val = ((SmartFreeTextBox)canvas.Children[0]).Value;
                for (int indexChild = 1; indexChild < canvas.Children.Count; indexChild++)
                    ((SmartFreeTextBox)canvas.Children[indexChild]).SetDoubleValue(val);
            }
        }
        private static void ClearChangedStatus(List<Canvas> cl)
        {
            foreach (Canvas canvas in cl)
                foreach (SmartFreeTextBox textBox in canvas.Children)
                    textBox.SetNormalForeground();
        }
        /// <summary>
        /// Empties every field of the given rows; field counts and ControlParamsList bindings stay
        /// unchanged.
        /// </summary>
        private static void Clear(List<Canvas> cl)
        {
            foreach (Canvas canvas in cl)
                foreach (SmartFreeTextBox textBox in canvas.Children)
                    textBox.ClearSTB();
        }
        /// <summary>
        /// Only the first min(fields, values) positions are written, and fields beyond the list
        /// keep their previous content. double.TryParse uses the current culture, and text it
        /// cannot parse is shown as error text in the field rather than dropped.
        /// </summary>
        private static void SetParamsListToCanvas(Canvas canvas, List<string> p)
        {
            for (int k = 0; k < Math.Min(canvas.Children.Count, p.Count); k++)
            {
                SmartFreeTextBox stb = (SmartFreeTextBox)canvas.Children[k];
                double res;
                if (double.TryParse(p[k], out res))
                    stb.SetDoubleValue(res);
                else
                    stb.SetErrorText(p[k]);
            }
        }
        /// <summary>
        /// Objects that are not a SmartFreeTextBox are ignored. An invalid field is forced to 0
        /// first, so it ends up valid even when value is -1; since -1 is the no-value marker from
        /// GetCtrlParam, a real -1 cannot be written this way.
        /// </summary>
        private static void SetValueToSTB(object obj, double value)
        {
            SmartFreeTextBox p = obj as SmartFreeTextBox;
            if (p == null)
                return;
            if(!p.IsValid)
                p.SetDoubleValue(0);
            if (value != -1)
                p.SetDoubleValue(value);
        }
        #endregion Methods
    }
}
