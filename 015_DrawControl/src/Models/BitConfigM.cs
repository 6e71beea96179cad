/*
 * Holds two integer settings, SelectedBit and LedActiveOn, with no logic.
 */
namespace DrawControl.Models
{
    public class BitConfigM
    {
        public int SelectedBit { get; set; }
        public int LedActiveOn { get; set; }
    }
}
