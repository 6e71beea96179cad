/*
 * Builds the recording setup and display details for one kind of transfer-function measurement on
 * an axis, chosen by one of the fixed name constants. The constructor checks the name and sets an
 * injection point number and a diagram prefix. GetRecParams turns the axis, the gantry and
 * dual-loop settings, and the transfer-function model into a list of signal names, converts it,
 * and appends an InjectPoint entry. GetDrawingName builds a diagram name from the same
 * configuration predicates. GetWhatAndUnits maps the same injection numbers 1, 2 and 3 to
 * velocity, position and force, with current as the fallback.
 */
using SyvaZo;
using SyvaZo.Shared;
using GeneralServices;
using QualaTix;
using System;
using System.Collections.Generic;

namespace IdentificationLib.TransferFunction
    {
    /// <summary>
    /// TFuncTypeModel is the ViewModel of a type of transfer function
    /// </summary>
    public class TFuncTypeModel : ViewModelBase
        {
        #region Statics

        /// <summary>
        /// The accepted values for Name; the constructor and GetRecParams match a name exactly
        /// against these strings, and any other string throws.
        /// </summary>
        public const string TFT_Plants = "Plant(s)";
        public const string TFT_ForcePlant = "Force Plant";
        public const string TFT_OpenLoop = "Open loop";
        public const string TFT_VelCL = "Velocity closed loop";
        public const string TFT_PosCL = "Position closed loop";
        public const string TFT_CurrentCL = "Current closed loop";
        public const string TFT_ForceCL = "Force closed Loop";
        public const string TFT_ToAnyPoint = "User defined";

        #endregion // Statics

        /// <summary>
        /// Set to 1, 2 or 3 only for velocity, position and force closed loop; every other type
        /// keeps the default 0. User-defined types ignore this field and use the model's
        /// AnyPointInjectPoint instead.
        /// </summary>
        private readonly int _InjectPoint;
        /// <summary>
        /// Left null for current closed loop and user-defined, which makes HasDiagram false so
        /// GetDrawingName returns null for them.
        /// </summary>
        private readonly string _PicPrefix;

        #region ViewModel Properties

        /// <summary>
        /// Fixed at construction and used by every Is… and ClosedLoop… test; DisplayName starts as
        /// the same text but can be changed on its own with change notification.
        /// </summary>
        public string Name { get; }

        public string DisplayName
            {
            get { return _DisplayName; }
            set { SetProperty(ref _DisplayName, value); }
            }
        private string _DisplayName;

        public bool IsVisible
            {
            get { return _IsVisible; }
            set { SetProperty(ref _IsVisible, value); }
            }
        /// <summary>
        /// Starts true; nothing in this class reads it.
        /// </summary>
        private bool _IsVisible = true;

        #endregion // ViewModel Properties

        /// <summary>
        /// Throws a localized unknown-type error for any name outside the constants, so an instance
        /// always holds a known type.
        /// </summary>
        public TFuncTypeModel(string name)
            {
            Name = name;
            DisplayName = name;
            switch (name)
                {
                case TFT_Plants:
                    _PicPrefix = "Plant";
                    break;
                case TFT_ForcePlant:
                    _PicPrefix = "Plant_Force";
                    break;
                case TFT_OpenLoop:
                    _PicPrefix = "Open_Loop";
                    break;

                case TFT_VelCL:
                    _InjectPoint = 1;
                    _PicPrefix = "Vel_Closed_Loop";
                    break;

                case TFT_PosCL:
                    _InjectPoint = 2;
                    _PicPrefix = "Pos_Closed_Loop";
                    break;

                case TFT_ForceCL:
                    _InjectPoint = 3;
                    _PicPrefix = "Force_Closed_Loop";
                    break;

                // Case order does not matter in a C# switch; current closed loop and user-defined
                // match below and leave both fields at their defaults.
                default:
                    throw new Exception(Local.Format(Local.TransferFunction_UnknownType, name));

                case TFT_CurrentCL:
                case TFT_ToAnyPoint:
                    break;
                }
            }

        #region Properties

        public bool IsPlant => Name == TFT_Plants;
        public bool IsForcePlant => Name == TFT_ForcePlant;
        public bool OpenLoop => Name == TFT_OpenLoop;
        public bool ClosedLoopVel => Name == TFT_VelCL;
        public bool ClosedLoopPos => Name == TFT_PosCL;
        public bool ClosedLoopForce => Name == TFT_ForceCL;
        public bool ToAnyPoint => Name == TFT_ToAnyPoint;

        public bool HasDiagram => !string.IsNullOrEmpty(_PicPrefix);

        #endregion // Properties

        #region Public

        /// <summary>
        /// Dispatches on Name to a helper that returns plain signal names, rejects an empty list,
        /// and sets needLoad. It then converts the names and appends
        /// "&lt;axis&gt;InjectPoint=&lt;n&gt;" last. Only the user-defined and force-plant paths
        /// read tfm, and current and force closed loop never read getIdentPrereqs. Example: axis
        /// "X", velocity closed loop, no gantry gives XVelRef and X plus Vel[1], needLoad false,
        /// and then "XInjectPoint=1".
        /// </summary>
        public List<string> GetRecParams(string axis, TransferFuncModel tfm, GetIdentPrereqs getIdentPrereqs, out bool needLoad)
            {
            List<string> paramList;
            switch(Name)
                {
                case TFT_Plants:
                    paramList = PlantsRecParams(axis, getIdentPrereqs);
                    break;

                case TFT_ForcePlant:
                    paramList = ForcePlantRecParams(axis, tfm.ForcePIVOn);
                    break;

                case TFT_OpenLoop:
                    paramList = OpenLoopRecParams(axis, getIdentPrereqs);
                    break;

                case TFT_VelCL:
                    paramList = VelClosedLoopRecParams(axis, getIdentPrereqs);
                    break;

                case TFT_PosCL:
                    paramList = PosClosedLoopRecParams(axis, getIdentPrereqs);
                    break;

                case TFT_CurrentCL:
                    paramList = CurrentClosedLoopRecParams(axis);
                    break;

                case TFT_ForceCL:
                    paramList = ForceClosedLoopRecParams(axis);
                    break;

                case TFT_ToAnyPoint:
                    paramList = AnyPointRecParams(axis, getIdentPrereqs.GantryOn, tfm);
                    break;

                default:
                    throw new Exception(Local.Format(Local.TransferFunction_UnknownType, Name));
                }

            // Stops with a support message if the chosen helper produced no names, before anything
            // is converted or returned.
            if(paramList.Count == 0)
                throw new Exception("The system, as currently configured, doesn't support Identification.\n" + CommonStrings.ContactForSupport);

            // True only when more than two signals are recorded. In these helpers that means the
            // dual-loop plant, the linear gantry dual-loop plant, and the force plant with force
            // PIV on, each of which returns three names.
            needLoad = paramList.Count > 2;

            List<string> recParams = DataRecParams.ParamsToRecParamArray(paramList, CommAPIWrapper.Instance);

            // The conditional only reads tfm for user-defined types. For the others the
            // constructor value is used, which is 0 for plants, force plant, open loop and current
            // closed loop.
            int ip = ToAnyPoint ? tfm.AnyPointInjectPoint : _InjectPoint;

            recParams.Add(string.Format("{0}{1}={2}", axis, "InjectPoint", ip));

            return recParams;
            }

        /// <summary>
        /// Returns null when there is no diagram, for a force plant with dual loop on, and for any
        /// type except force plant and force closed loop while force PIV is on. Otherwise it adds a
        /// configuration suffix and, when force PIV is on, "_Over_Position". Example: position
        /// closed loop with gantry on, a linear axis, gantry dual loop off and force PIV off gives
        /// "Pos_Closed_Loop_Gantry_Linear".
        /// </summary>
        public string GetDrawingName(string axis, bool gantryOn, bool dualLoopOn, bool gantryDLoopOn, bool forcePivOn)
            {
            if(!HasDiagram)
                return null;

            if(IsForcePlant && dualLoopOn)
                return null;

            if(forcePivOn && !IsForcePlant && !ClosedLoopForce)
                return null;

            string prefix = _PicPrefix;

            // Uses the same predicate order as the recording helpers, so each diagram matches the
            // signals recorded for that configuration. When gantry is on, dualLoopOn has no effect
            // and only linearity and gantryDLoopOn choose the suffix.
            if(NoMod(gantryOn, dualLoopOn))
                prefix = prefix ?? "";
            else if(Dual(gantryOn, dualLoopOn))
                prefix = prefix + "_Dual";
            else if(GantryLinear(axis, gantryOn, gantryDLoopOn))
                prefix = prefix + "_Gantry_Linear";
            else if(GantryLinearDual(axis, gantryOn, gantryDLoopOn))
                prefix = prefix + "_Gantry_Linear_Dual";
            else if(GantryYaw(axis, gantryOn))
                prefix = prefix + "_Gantry_Yaw";

            if(forcePivOn)
                {
                prefix = prefix + "_Over_Position";
                }

            return prefix;
            }

        /// <summary>
        /// AnyPointInjectPoint is read only for user-defined types; 1, 2 and 3 give velocity,
        /// position and force. Everything else, including plants, open loop, current closed loop
        /// and a user-defined point of 0, falls through to current in mA. Example: user-defined
        /// with 2 gives the position label and "counts".
        /// </summary>
        public void GetWhatAndUnits(int AnyPointInjectPoint, out string what, out string units)
            {
            if(ClosedLoopVel || (ToAnyPoint && AnyPointInjectPoint == 1))
                {
                // Trailing colons are trimmed from the velocity and position labels; the force and
                // current labels are used as they are.
                what = Local.Velocity.TrimEnd(':');
                units = "counts/sec";
                }
            else if(ClosedLoopPos || (ToAnyPoint && AnyPointInjectPoint == 2))
                {
                what = Local.Position.TrimEnd(':');
                units = "counts";
                }
            else if(ClosedLoopForce || (ToAnyPoint && AnyPointInjectPoint == 3))
                {
                what = Local.Force;
                units = "force-units";
                }
            else
                {
                what = Local.Current;
                units = "mA";
                }
            }

        /// <summary>
        /// Together these five predicates cover every configuration. With gantry off, dualLoopOn
        /// picks NoMod or Dual. With gantry on, a non-linear axis is GantryYaw, and a linear axis
        /// is GantryLinear or GantryLinearDual depending on gantryDLoopOn.
        /// </summary>
        private static bool NoMod(bool gantryOn, bool dualLoopOn)
            {
            return !gantryOn && !dualLoopOn;
            }

        private static bool Dual(bool gantryOn, bool dualLoopOn)
            {
            return !gantryOn && dualLoopOn;
            }

        private static bool GantryLinear(string axis, bool gantryOn, bool gantryDLoopOn)
            {
            return gantryOn && StatusesLib.GantryAxes.IsLinear(axis) && !gantryDLoopOn;
            }

        private static bool GantryLinearDual(string axis, bool gantryOn, bool gantryDLoopOn)
            {
            return gantryOn && StatusesLib.GantryAxes.IsLinear(axis) && gantryDLoopOn;
            }

        /// <summary>
        /// Internal, so code elsewhere in the assembly can call it; it is true for any gantry axis
        /// that GantryAxes does not report as linear.
        /// </summary>
        internal static bool GantryYaw(string axis, bool gantryOn)
            {
            return gantryOn && !StatusesLib.GantryAxes.IsLinear(axis);
            }

        #endregion // Public

        #region Private

        /// <summary>
        /// Records exactly the user's chosen input and output signals, in that order, so needLoad
        /// is always false for user-defined types.
        /// </summary>
        private static List<string> AnyPointRecParams(string axis, bool gantryOn, TransferFuncModel tfm)
            {
            return new List<string>
                    {
                    tfm.AnyPointIn,
                    tfm.AnyPointOut
                    };
            }

        /// <summary>
        /// Starts with the current reference and ends with the position feedback. Dual
        /// configurations insert an auxiliary feedback between them, giving three names and
        /// needLoad true. Gantry configurations switch to the Gantry-prefixed signals.
        /// </summary>
        private static List<string> PlantsRecParams(string axis, GetIdentPrereqs gip)
            {
            List<string> plantParams = new List<string>();
            if(NoMod(gip.GantryOn, gip.DualLoopOn))
                {
                plantParams.AddRange(new List<string>
                            {
                            axis + "CurrRef",
                            axis + "Pos"
                            });
                }
            else if(Dual(gip.GantryOn, gip.DualLoopOn))
                {
                plantParams.AddRange(new List<string>
                            {
                            axis + "CurrRef",
                            axis + "AuxPos",
                            axis + "Pos"
                            });
                }
            else if(GantryLinear(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                plantParams.AddRange(new List<string>
                            {
                            axis + "GantryCurrRef",
                            axis + "GantryFdbk"
                            });
                }
            else if(GantryLinearDual(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                plantParams.AddRange(new List<string>
                            {
                            axis + "GantryCurrRef",
                            axis + "GantryAuxFdbk",
                            axis + "GantryFdbk"
                            });
                }
            else if(GantryYaw(axis, gip.GantryOn))
                {
                plantParams.AddRange(new List<string>
                            {
                            axis + "GantryCurrRef",
                            axis + "GantryFdbk"
                            });
                }

            return plantParams;
            }

        /// <summary>
        /// The current reference comes first and the force comes last. Position goes between them
        /// only when force PIV is on, which makes three names and needLoad true.
        /// </summary>
        private static List<string> ForcePlantRecParams(string axis, bool forcePIVOn)
            {
            List<string> paramList = new List<string> { axis + "CurrRef" };
            if(forcePIVOn)
                {
                paramList.Add(axis + "Pos");
                }
            paramList.Add(axis + "Force");
            return paramList;
            }

        /// <summary>
        /// The second name is always CurrRefCtrl, and dual and non-dual cases are the same. Gantry
        /// configurations only swap the first name to GantryCurrRef, so the list always has two
        /// names.
        /// </summary>
        private static List<string> OpenLoopRecParams(string axis, GetIdentPrereqs gip)
            {
            List<string> openLoopParams = new List<string>();
            if(NoMod(gip.GantryOn, gip.DualLoopOn))
                {
                openLoopParams.AddRange(new List<string>
                            {
                            axis + "CurrRef",
                            axis + "CurrRefCtrl",
                            });
                }
            else if(Dual(gip.GantryOn, gip.DualLoopOn))
                {
                openLoopParams.AddRange(new List<string>
                            {
                            axis + "CurrRef",
                            axis + "CurrRefCtrl"
                            });
                }
            else if(GantryLinear(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                openLoopParams.AddRange(new List<string>
                            {
                            axis + "GantryCurrRef",
                            axis + "CurrRefCtrl"
                            });
                }
            else if(GantryLinearDual(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                openLoopParams.AddRange(new List<string>
                            {
                            axis + "GantryCurrRef",
                            axis + "CurrRefCtrl"
                            });
                }
            else if(GantryYaw(axis, gip.GantryOn))
                {
                openLoopParams.AddRange(new List<string>
                            {
                            axis + "GantryCurrRef",
                            axis + "CurrRefCtrl"
                            });
                }

            return openLoopParams;
            }

        /// <summary>
        /// Always two names: the velocity reference, then Vel[1] without gantry or GantryVel with
        /// gantry on.
        /// </summary>
        private static List<string> VelClosedLoopRecParams(string axis, GetIdentPrereqs gip)
            {
            List<string> velClosedParams = new List<string>();
            if(NoMod(gip.GantryOn, gip.DualLoopOn))
                {
                velClosedParams.AddRange(new List<string>
                            {
                            axis + "VelRef",
                            axis + "Vel[1]"
                            });
                }
            else if(Dual(gip.GantryOn, gip.DualLoopOn))
                {
                velClosedParams.AddRange(new List<string>
                            {
                            axis + "VelRef",
                            axis + "Vel[1]"
                            });
                }
            else if(GantryLinear(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                velClosedParams.AddRange(new List<string>
                            {
                            axis + "VelRef",
                            axis + "GantryVel"
                            });
                }
            else if(GantryLinearDual(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                velClosedParams.AddRange(new List<string>
                            {
                            axis + "VelRef",
                            axis + "GantryVel"
                            });
                }
            else if(GantryYaw(axis, gip.GantryOn))
                {
                velClosedParams.AddRange(new List<string>
                            {
                            axis + "VelRef",
                            axis + "GantryVel"
                            });
                }

            return velClosedParams;
            }

        /// <summary>
        /// Always two names: the position reference, then Pos without gantry or GantryFdbk with
        /// gantry on.
        /// </summary>
        private static List<string> PosClosedLoopRecParams(string axis, GetIdentPrereqs gip)
            {
            List<string> posClosedParams = new List<string>();
            if(NoMod(gip.GantryOn, gip.DualLoopOn))
                {
                posClosedParams.AddRange(new List<string>
                            {
                            axis + "PosRef",
                            axis + "Pos"
                            });
                }
            else if(Dual(gip.GantryOn, gip.DualLoopOn))
                {
                posClosedParams.AddRange(new List<string>
                            {
                            axis + "PosRef",
                            axis + "Pos"
                            });
                }
            else if(GantryLinear(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                posClosedParams.AddRange(new List<string>
                            {
                            axis + "PosRef",
                            axis + "GantryFdbk"
                            });
                }
            else if(GantryLinearDual(axis, gip.GantryOn, gip.GantryDLoopOn))
                {
                posClosedParams.AddRange(new List<string>
                            {
                            axis + "PosRef",
                            axis + "GantryFdbk"
                            });
                }
            else if(GantryYaw(axis, gip.GantryOn))
                {
                posClosedParams.AddRange(new List<string>
                            {
                            axis + "PosRef",
                            axis + "GantryFdbk"
                            });
                }

            return posClosedParams;
            }

        /// <summary>
        /// Does not depend on gantry or dual-loop settings; it always records the current reference
        /// and the motor current.
        /// </summary>
        private static List<string> CurrentClosedLoopRecParams(string axis)
            {
            return new List<string>
                    {
                    axis + "CurrRef",
                    axis + "MotorCurr"
                    };
            }

        /// <summary>
        /// Does not depend on configuration; it records ForceRefFilt and then the measured Force,
        /// so needLoad is false.
        /// </summary>
        private static List<string> ForceClosedLoopRecParams(string axis)
            {
            return new List<string>
                    {
                    axis + "ForceRefFilt",
                    axis + "Force"
                    };
            }

        #endregion // Private

        } // end class TFuncTypeModel
    } // end namespace
