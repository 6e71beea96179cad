/*
 * Holds one excitation point: frequency, amplitude and settling time; the copy constructor copies
 * all three values, so the copy can be changed separately.
 */
namespace IdentificationLib
{
    public class ExcitationTableData
    {
        public double Frequency { get; set; }
        public double Amplitude { get; set; }
        public double SettingTime { get; set; }

        public ExcitationTableData()
        {

        }

        public ExcitationTableData(ExcitationTableData data)
        {
            this.Frequency = data.Frequency;
            this.Amplitude = data.Amplitude;
            this.SettingTime = data.SettingTime;
        }
    }
}
