/*
 * Describes each kind of drive filter: its display name, the mnemonics that switch its filters on
 * and define them, and how many filters the tool supports. On connect, VerifyNumOfFiltersOnConnect
 * checks the count reported by the firmware against that limit. GetFilterParams lists every
 * indexed parameter of the kind. Force Ref. has one filter with a single unindexed pair of names,
 * so each member treats it as a special case.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using QualaTix;
using PCSuiteControls;
using GeneralServices;

namespace GeneralComms;

public enum FilterTypes
{
    Pos,
    Vel,
    FFW,
    FrcRef,
    Frc,
    // The names older callers use for the same kinds
    PosFilt = Pos,
    VelFilt = Vel,
    FFWFilt = FFW,
    FrcFilt = FrcRef,
    Force_Ref = FrcRef,
    FrcNewFilt = Frc
}

public class FilterType
{
    public const string FFName = "Feed Forward";
    public const string FrcRefName = "Force Ref.";

    private readonly string _FiltOn;
    private readonly string _FiltDef;

    public FilterTypes Type { get; }
    public string FiltOnName => _FiltOn;
    public string FiltDefName => _FiltDef;

    public string Name { get; }
    /// <summary>
    /// Force Ref. names carry no index; other kinds get one, e.g. Pos with idx 2 gives
    /// "PosFiltOn[2]".
    /// </summary>
    public string FiltOn(int idx)
    {
        if (Type == FilterTypes.FrcRef)
            return _FiltOn;
        else
            return $"{_FiltOn}[{idx}]";
    }
    public string FiltDef(int idx)
    {
        if (Type == FilterTypes.FrcRef)
            return _FiltDef;
        else
            return $"{_FiltDef}[{idx}]";
    }

    public const int MaxNumOfPosVelFilters = 5;
    public const int MaxNumOfFFWFilters = 1;
    public const int NumOfFrcRefFilters = 1;
    public const int MaxNumOfFrcFilters = 2;
    /// <summary>
    /// Set once in the constructor from the per-kind constants above.
    /// </summary>
    public int MaxNumOfFilters { get; }

    public FilterType(FilterTypes type)
    {
        Type = type;
        Name = FilterName(type);
        switch (type)
        {
            case FilterTypes.Pos:
                _FiltOn = "PosFiltOn";
                _FiltDef = "PosFiltDef";
                MaxNumOfFilters = MaxNumOfPosVelFilters;
                break;
            case FilterTypes.Vel:
                _FiltOn = "VelFiltOn";
                _FiltDef = "VelFiltDef";
                MaxNumOfFilters = MaxNumOfPosVelFilters;
                break;
            case FilterTypes.FFW:
                _FiltOn = "FFFiltOn";
                _FiltDef = "FFFiltDef";
                MaxNumOfFilters = MaxNumOfFFWFilters;
                break;
            case FilterTypes.FrcRef:
                _FiltOn = "ForceRefFOn";
                _FiltDef = "ForceRefFilt";
                MaxNumOfFilters = NumOfFrcRefFilters;
                break;
            case FilterTypes.Frc:
                _FiltOn = "ForceFiltOn";
                _FiltDef = "ForceFiltDef";
                MaxNumOfFilters = MaxNumOfFrcFilters;
                break;
            default:
                // Each enum value has its own case, so an out-of-range cast of FilterTypes is
                // rejected here.
                throw new ArgumentOutOfRangeException();
        }
    }

    public static string FilterName(FilterTypes type)
    {
        switch (type)
        {
            case FilterTypes.Pos:
                return "Position";
            case FilterTypes.Vel:
                return "Velocity";
            case FilterTypes.FFW:
                return FFName;
            case FilterTypes.FrcRef:
                return FrcRefName;
            case FilterTypes.Frc:
                return "Force";
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public int VerifyNumOfFiltersOnConnect()
    {
        // The firmware count is the MaxArrayIndex of the On mnemonic, or 0 if the container does
        // not know it. Force Ref. always counts as one.
        var numOfFiltersInFW = Type == FilterTypes.FrcRef ? NumOfFrcRefFilters : (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(_FiltOn)?.MaxArrayIndex ?? 0);

        // If the firmware has more filters than supported, e.g. 7 position filters against a limit
        // of 5, the user is told and the returned count is capped at 5.
        if (numOfFiltersInFW > MaxNumOfFilters)
        {
            ModalDialogHandler.Instance.Force(Local.Format(Local.FilterDialogTitle, Name),
                Local.Format(Local.FilterDialogMessage, numOfFiltersInFW, Name, MaxNumOfFilters,
                    CommonStrings.ContactForSupport));
            numOfFiltersInFW = MaxNumOfFilters;
        }

        return numOfFiltersInFW;
    }

    public List<string> GetFilterParams()
    {
        // Force Ref. returns its two unindexed names without looking at the container.
        if (Type == FilterTypes.FrcRef)
            return
            [
                _FiltOn, _FiltDef
            ];

        var list = new List<string>();
        var data = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(_FiltOn);
        // Indexes run from 1 through MaxArrayIndex inclusive and follow the firmware's count, not
        // MaxNumOfFilters. All On entries come before all Def entries.
        for (int i = 1; i <= (data?.MaxArrayIndex ?? 0); i++)
        {
            list.Add($"{_FiltOn}[{i}]");
        }

        var data2 = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(_FiltDef);
        for (int i = 1; i <= (data2?.MaxArrayIndex ?? 0); i++)
        {
            list.Add($"{_FiltDef}[{i}]");
        }

        return list;
    }
}
