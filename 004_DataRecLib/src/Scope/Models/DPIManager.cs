using System;

namespace DataRecLib.Scope.Models
{
    /// <summary>
    /// The scope window's DPI scale (1 at 96 DPI) and the chart font size that follows it; the
    /// chart managers resize their texts on DpiScaleChanged.
    /// </summary>
    internal class DPIManager
    {
        private const int BaseFontSize = 8;

        public static DPIManager Instance { get; } = new DPIManager();

        public event Action DpiScaleChanged;

        public double CurrentDpiScale { get; private set; } = 1;

        public int ScaledFontSize => (int)Math.Round(BaseFontSize * CurrentDpiScale);

        public void SetCurrentDpiScale(double dpiScale)
        {
            if (dpiScale <= 0 || dpiScale == CurrentDpiScale)
                return;
            CurrentDpiScale = dpiScale;
            DpiScaleChanged?.Invoke();
        }
    }

    internal static class ScopeExtensions
    {
        public static System.Drawing.Color MColorToDColor(this System.Windows.Media.Color color) => Charter.ChartDataToZData.MColorToDColor(color);

        /// <summary>
        /// Parameters that hold their value until the next sample are drawn as steps.
        /// </summary>
        public static bool IsStep(this string mnemonic) => Charter.ChartLine.IsForwardStep(mnemonic);
    }
}
