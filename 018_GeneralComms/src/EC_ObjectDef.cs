/*
 * Describes one object by object index and subindex, with a value and a flag that chooses the ESC
 * form over SDO.
 */
using PCSuiteCommons;
using System;

namespace GeneralComms
{
    public class EC_ObjectDef
    {
        public const string SDO = "SDO(";
        public const string ESC = "ESC(";

        public static string SDOStr { get { return SDO.TrimEnd('('); } }
        public static string ESCStr { get { return ESC.TrimEnd('('); } }

        public bool IsESC { get; }

        public uint Obj { get; }
        public byte Sub { get; }
        public int Val { get; }

        /// <summary>
        /// These keys are the codes written to AECATData[1]: 0 to read and 1 to write an SDO, and 2
        /// and 3 for ESC.
        /// </summary>
        public int QueryKey {     get { return IsESC ? 2 : 0; } }
        public int AssignKey { get { return IsESC ? 3 : 1; } }

        /// <summary>
        /// This form leaves Val 0 and IsESC false, so it always describes an SDO.
        /// </summary>
        public EC_ObjectDef(uint obj, byte sub)
        {
            Obj = obj;
            Sub = sub;
        }

        public EC_ObjectDef(uint obj, byte sub, int val, bool isESC)
        {
            if(isESC && (sub != 1 && sub != 2 && sub != 4))
                throw new ArgumentException("'" + ESCStr + "' subindex must be 1, 2 or 4");

            Obj = obj;
            Sub = sub;
            Val = val;
            IsESC = isESC;
        }
    }
}
