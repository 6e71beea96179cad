/*
 * Collects control names as constant strings so that code finding a control by name uses one
 * spelling. The class has no state or behavior and is static and internal to its assembly. Most
 * names are SITB_ followed by the field's name, with CBOX_ and SDTB_ used for a few.
 */
namespace MotionLib.CNC.Converter
{
   static class ControlNames
   {
      /// <summary>
      /// Because these are const, each value is copied into every use at compile time, so changing
      /// a value changes the name that every user looks up.
      /// </summary>
      public const string Value = "SITB_Value";
      public const string Value2 = "SITB_Value2";
      public const string Value3 = "SITB_Value3";
      public const string Value4 = "SITB_Value4";
      public const string TriggerValue = "SITB_TriggerValue";
      public const string TriggerIndex = "SITB_TriggerIndex";
      public const string TrigType = "SITB_TrigType";
      public const string Index = "SITB_Index";
      public const string ArrayType = "SITB_ArrayType";
      public const string UserParamAxis = "SITB_UserParamAxis";
      /// <summary>
      /// The Center and Additional names put an underscore before the digit, while Value2 to Value4
      /// do not, so no single pattern builds all of them.
      /// </summary>
      public const string Center1 = "SITB_Center_1";
      public const string Center2 = "SITB_Center_2";
      public const string Center3 = "SITB_Center_3";
      public const string Additional1 = "SITB_Additional_1";
      public const string Additional2 = "SITB_Additional_2";
      public const string Additional3 = "SITB_Additional_3";
      public const string Speed = "SITB_Speed";
      public const string EndSpeed = "SITB_EndSpeed";
      public const string AddCircles = "SITB_AddCircles";
      public const string Direction = "SITB_Direction";
      public const string Pitch = "SITB_Pitch";
      public const string VecMaxSpeed = "SITB_VecMaxSpeed";
      public const string VecEndSpeed = "SITB_VecEndSpeed";
      public const string SpeedPercent = "SITB_SpeedPercent";
      public const string Accel = "SITB_Accel";
      public const string Decel = "SITB_Decel";
      public const string Jerk = "SITB_Jerk";
      public const string CornerType = "SITB_CornerType";
      public const string CornerRadiusError = "SITB_CornerRadiusError";
      public const string CornerAxisAccel = "SITB_CornerAxisAccel";
      public const string CornerMinAngle = "SITB_CornerMinAngle";
      /// <summary>
      /// These two use the CBOX_ prefix, unlike the SITB_ names around them.
      /// </summary>
      public const string CornerRadiusMethod = "CBOX_CornerRadiusMethod";
      public const string AxisAccelLimitType = "CBOX_AxisAccelLimitType";
      public const string SelectedAxis = "SITB_SelectedAxis";
      public const string Delay = "SITB_Delay";
      public const string RelOrAbs = "SITB_RelOrAbs";
      public const string VelJumpMode = "SITB_VelJumpMode";
      public const string PosFiltOn = "SITB_PosFiltOn";
      public const string PosFiltDef1 = "SITB_PosFiltDef1";
      public const string PosFiltDef2 = "SITB_PosFiltDef2";
      public const string PosFiltDef3 = "SITB_PosFiltDef3";
      public const string PosFiltDef4 = "SITB_PosFiltDef4";
      public const string PosFiltDef5 = "SITB_PosFiltDef5";
      public const string InputType = "SITB_InputType";
      public const string Axis = "SITB_Axis";
      public const string AInPortIndex = "SITB_AInPortIndex";
      public const string DInPortMask = "SITB_DInPortMask";
      public const string EventAxis = "SITB_EventAxis";
      public const string VirtualAxis = "SITB_VirtualAxis";
      public const string PreconfigTable = "SITB_PreconfigTable";
      public const string EventPulseRes = "SITB_EventPulseRes";
      public const string EventPulseWid = "SITB_EventPulseWid";
      public const string EventSelect = "SITB_EventSelect";
      public const string PulseWidth = "SITB_PulseWidth";
      public const string EventEndPos = "SITB_EventEndPos";
      public const string NumOfEvents = "SITB_NumOfEvents";
      /// <summary>
      /// Ends in an underscore, so it is shaped as a prefix rather than a full control name.
      /// </summary>
      public const string EventPrefix = "SITB_Event_";
      public const string EventGap = "SITB_EventGap";
      public const string EventBeginPos = "SITB_EventBeginPos";
      public const string BeginIdx = "SITB_BeginIdx";
      public const string EndIdx = "SITB_EndIdx";
      public const string Dummy = "SITB_DUMMY";
      /// <summary>
      /// Differs from Jerk only by its prefix, so the two are distinct names; here the field name
      /// carries the prefix as well.
      /// </summary>
      public const string SDTB_Jerk = "SDTB_Jerk";
   }
}
