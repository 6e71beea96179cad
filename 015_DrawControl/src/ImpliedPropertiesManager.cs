/*
 * Down-sampling settings for one block. Gap and Offset are its own values and flag a data change
 * in DCModeManager when they change. ImpliedGap and ImpliedOffset come from the enclosing block or
 * diagram, and the Actual values combine both. Call one of the Refresh methods after changing
 * either side to keep the Actual values consistent.
 */
using DrawControl.Enums;
using DrawControl.Modes.General;

namespace DrawControl;

public class ImpliedPropertiesManager
{
    #region Properties derived from the BasicParams
    
    private long _Gap = 1;

    public long Gap
    {
        get => _Gap;
        set
        {
            if (_Gap == value)
                return;

            // The flag is set only for a real change, before the new value is stored.
            DCModeManager.Instance.DataChanged = true;
            _Gap = value;
        }

    }

    private long _Offset = 0;

    public long Offset
    {
        get => _Offset;
        set
        {
            if (_Offset == value)
                return;

            DCModeManager.Instance.DataChanged = true;
            _Offset = value;
        }
    }

    #endregion
    #region Properties derived from a parent block or diagram

    public long ImpliedGap { get; set; } = 1;

    public long ImpliedOffset { get; set; }

    public long ActualGap { get; set; } = 1;

    public long ActualOffset { get; set; }

    public PageEnableStates ImpliedPageEnableState { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ImpliedPropertiesManager"/> class.
    /// </summary>
    public ImpliedPropertiesManager() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ImpliedPropertiesManager"/> class as a clone.
    /// </summary>
    /// <param name="other">The other.</param>
    public ImpliedPropertiesManager(ImpliedPropertiesManager other)
    {
        // Gap and Offset go through their setters, so copying values other than 1 and 0 marks the
        // data as changed.
        Gap = other.Gap;
        Offset = other.Offset;
        ImpliedGap = other.ImpliedGap;
        ImpliedOffset = other.ImpliedOffset;
        ActualGap = other.ActualGap;
        ActualOffset = other.ActualOffset;
        ImpliedPageEnableState = other.ImpliedPageEnableState;
    }

    #endregion

    #region Methods

    public void RefreshActualDownSampling(long gap, long offset)
    {
        Gap = gap;
        Offset = offset;
        // Nested sampling: with implied gap 2, implied offset 1, gap 3 and offset 4, the result is
        // ActualGap 6 and ActualOffset 1 + 4 × 2 = 9.
        ActualGap = ImpliedGap * gap;
        ActualOffset = ImpliedOffset + offset * ImpliedGap;
    }
    
    /// <summary>
    /// Setting the new actual Down sampling properties in case the implied DS has changed
    /// </summary>
    /// <param name="impliedGap"></param>
    /// <param name="impliedOffset"></param>
    public void RefreshActualDownSamplingAfterImpliedChanged(long impliedGap, long impliedOffset)
    {
        ImpliedGap = impliedGap;
        ImpliedOffset = impliedOffset;
        // Uses the stored Gap and Offset with the new implied values, so ImpliedGap 2 and Gap 3
        // give ActualGap 6.
        ActualGap = impliedGap * Gap;
        ActualOffset = impliedOffset + Offset * impliedGap;
    }

    #endregion
}
