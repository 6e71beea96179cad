using System;
using System.Windows;
using GeneralServices;
using PCSuiteCommons;

namespace TerminalControls
{
public enum NumericTargetType
{
    Double, Float, Int64, Int32, Auto
}
}
