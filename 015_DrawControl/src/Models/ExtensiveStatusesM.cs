/*
 * Settings for an extended status display: selected type, bit and value configuration view models,
 * and the active and inactive LED colours.
 */
namespace DrawControl.Models
{
    using DrawControl.ViewModels;
    using System.Windows.Media;

    public class ExtensiveStatusesM
    {
        public string SelectedType { get; set; }
        public BitConfigVM BitConfigVM { get; set; }
        public ValueConfigVM ValueConfigVM { get; set; }
        public Color LedActiveColor { get; set; }
        public Color LedNonActiveColor { get; set; }

        public ExtensiveStatusesM() { }

        /// <summary>
        /// other must be non-null. Both view models are rebuilt through their own copy
        /// constructors, so the copy holds its own instances instead of shared references.
        /// </summary>
        public ExtensiveStatusesM(ExtensiveStatusesM other)
        {
            SelectedType = other.SelectedType;
            BitConfigVM = new BitConfigVM(other.BitConfigVM);
            ValueConfigVM = new ValueConfigVM(other.ValueConfigVM);
            LedActiveColor = other.LedActiveColor;
            LedNonActiveColor = other.LedNonActiveColor;
        }
    }
}
