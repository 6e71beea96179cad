/*
 * Decodes a MotionStat bit field into a comma-separated description, taking each label from the
 * bit descriptions that ParametersInfoDB holds for the MotionStat parameter. Only bits 0 to 19 are
 * tested; higher bits are ignored. Any failure, such as missing parameter info or too few bit
 * entries, returns the locale's unresolved text instead.
 */
using SyvaZo.Services;
using SyvaZo.Services.ParamInfo;
using System.Text;

namespace StatusesLib.Messages
{
    public static class MotionStat
    {
        public static string HandleMessage(int value)
        {
            int bit00 = value & 0x1;
            int bit01 = value & 0x2;
            int bit02 = value & 0x4;
            int bit03 = value & 0x8;
            int bit04 = value & 0x10;
            int bit05 = value & 0x20;
            int bit06 = value & 0x40;
            int bit07 = value & 0x80;
            int bit08 = value & 0x100;
            int bit09 = value & 0x200;
            int bit10 = value & 0x400;
            int bit11 = value & 0x800;
            int bit12 = value & 0x1000;
            int bit13 = value & 0x2000;
            int bit14 = value & 0x4000;
            int bit15 = value & 0x8000;
            int bit16 = value & 0x10000;
            int bit17 = value & 0x20000;
            int bit18 = value & 0x40000;
            int bit19 = value & 0x80000;

            try
            {
                // Label order is fixed. Entry 0 or 1 always comes first, depending on bit 0. Bits
                // 1 to 9 add entries 2 to 10, bit 12 adds entry 14, and bits 15 to 19 add entries
                // 17 to 21, each preceded by a comma.
                var bitsInfo = ParametersInfoDB.Instance.TryGetParamInfo("MotionStat").Indexes[0].Bits;

                var sb = new StringBuilder();

                if (bit00 == 0)
                    sb.Append(bitsInfo[0].Get(false));
                else
                    sb.Append(bitsInfo[1].Get(false));


                if (bit01 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[2].Get(false));

                if (bit02 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[3].Get(false));

                if (bit03 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[4].Get(false));

                if (bit04 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[5].Get(false));


                if (bit05 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[6].Get(false));

                if (bit06 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[7].Get(false));

                if (bit07 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[8].Get(false));

                if (bit08 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[9].Get(false));

                if (bit09 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[10].Get(false));


                // Bits 10 and 11 combine: bit 11 without bit 10, or bit 14 without bit 13, adds
                // entry 11. Bit 10 alone adds entry 12, and both bits together add entry 13. Bits
                // 13 and 14 pair the same way for entries 15 and 16.
                if ((bit10 == 0 && bit11 != 0) || (bit13 == 0 && bit14 != 0))
                    sb.Append(", ").Append(bitsInfo[11].Get(false));

                if (bit10 != 0 && bit11 == 0)
                    sb.Append(", ").Append(bitsInfo[12].Get(false));

                if (bit10 != 0 && bit11 != 0)
                    sb.Append(", ").Append(bitsInfo[13].Get(false));


                if (bit12 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[14].Get(false));


                if (bit13 != 0 && bit14 == 0)
                    sb.Append(", ").Append(bitsInfo[15].Get(false));

                if (bit13 != 0 && bit14 != 0)
                    sb.Append(", ").Append(bitsInfo[16].Get(false));


                if (bit15 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[17].Get(false));

                if (bit16 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[18].Get(false));

                if (bit17 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[19].Get(false));

                if (bit18 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[20].Get(false));


                if (bit19 != 0) // 0=No, 1=Yes
                    sb.Append(", ").Append(bitsInfo[21].Get(false));

                // For example, 0x403 sets bits 0, 1 and 10, giving entries 1, 2 and 12 joined by
                // commas.
                return sb.ToString();
            }
            catch
            {
                return LocaleProvider.Instance.Unresolved;
            }
        }
    }
}
