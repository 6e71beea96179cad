/*
 * Records one allocated definevar range: either a single UserParam slot, or a run of GenData slots
 * for a scalar or an array. Allocations are compared by their range, static flag and dimensions,
 * and two ranges can be tested for overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UPLCompiler.Preprocess.Results
{
    /// <summary>
    /// DTO for individual alloc entry, which can repesent a single value or a dimension(s) array
    /// </summary>
    internal class DefinevarAlloc : IEquatable<DefinevarAlloc>
    {
        /// <summary>
        /// Null for a scalar; IsArray and NumOfDims both depend on this.
        /// </summary>
        public List<int> ArrDims { get; }
        public Dictionary<string, string> NameToTrgt { get; }
        public string BaseTarget { get; }
        public bool IsStatic { get; }
        public int AllocStart { get; }
        /// <summary>
        /// An inclusive end, so a range from 10 to 13 gives a NumOfItems of 4.
        /// </summary>
        public int AllocEnd { get; }

        public bool IsArray => ArrDims != null;
        public int NumOfItems => AllocEnd - AllocStart + 1;
        public int NumOfDims => IsArray ? ArrDims.Count : 0;
        /// <summary>
        /// An array shows as '[10,13]' and a scalar as '#10'.
        /// </summary>
        public string AllocRange => IsArray ? string.Format("[{0},{1}]", AllocStart, AllocEnd)
            : string.Format("#{0}", AllocStart);

        /// <summary>
        /// Always a single static slot; with name 'x', axis 'A' and index 5, the target is
        /// 'AUserParam[5]'.
        /// </summary>
        public DefinevarAlloc(string name, string axis, int index)
        {
            AllocStart = index;
            AllocEnd = index;
            IsStatic = true;
            ArrDims = null;
            BaseTarget = axis + "UserParam";
            NameToTrgt = new Dictionary<string, string>
            {
                { name, string.Format("{0}{1}[{2}]", axis.ToUpper(), "UserParam", index) }
            };
        }

        /// <summary>
        /// For an array, the end is derived from how many element names the expansion yields: 6
        /// names from start 20 give an AllocEnd of 25.
        /// </summary>
        public DefinevarAlloc(string name, int allocStart, bool isStatic, List<int> arrDims)
        {
            AllocStart = allocStart;
            IsStatic = isStatic;
            ArrDims = arrDims;
            BaseTarget = "AGenData";
            if (arrDims == null)
            {
                NameToTrgt = new Dictionary<string, string>
                {
                    { name, string.Format("A{0}[{1}]", "GenData", allocStart) }
                };
                AllocEnd = allocStart;
            }
            else
            {
                NameToTrgt = SyvaZo.Services.GlobalVar.ParseMultiDimDefine(name, arrDims, BaseTarget, allocStart);
                AllocEnd = allocStart + NameToTrgt.Count - 1;
            }
        }

        /// <summary>
        /// An inclusive overlap test. The third clause covers another range lying wholly inside
        /// this one: [5,9] against [7,8] fails the first two clauses and passes the third.
        /// </summary>
        public bool RangesIntersect(DefinevarAlloc other)
        {
            return (AllocStart >= other.AllocStart && AllocStart <= other.AllocEnd) ||
                (AllocEnd >= other.AllocStart && AllocEnd <= other.AllocEnd) ||
                (other.AllocStart >= AllocStart && other.AllocStart <= AllocEnd);
        }

        /// <summary>
        /// A scalar never equals an array, two scalars are equal, and two arrays compare their
        /// dimension sizes in order.
        /// </summary>
        public bool DimsEqual(DefinevarAlloc other)
        {
            if (IsArray ^ other.IsArray) { return false; }
            if (ArrDims == null) { return true; }
            return ArrDims.SequenceEqual(other.ArrDims);
        }

        /// <summary>
        /// NameToTrgt and BaseTarget are not compared, so allocations under different names can
        /// still be equal.
        /// </summary>
        public bool Equals(DefinevarAlloc other)
        {
            return other != null && AllocStart == other.AllocStart && AllocEnd == other.AllocEnd &&
                IsStatic == other.IsStatic && DimsEqual(other);
        }
    }
}
