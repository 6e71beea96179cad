/*
 * Stores one signal's raw samples as parallel lists of sample number and value. Every mutator
 * keeps the two lists the same length. The samples can be turned into plot arrays with leading NaN
 * padding, and chunks can be appended, trimmed from the front or split.
 */
using System;
using System.Collections.Generic;

namespace DataRecLib.Scope.Models
{
    internal class SignalChunk
    {
        public List<int>    X_Raw { get; } = new List<int>();    // sample#
        public List<double> Y_Raw { get; } = new List<double>(); // raw value

        public int Count => X_Raw.Count;
        /// <summary>
        /// Returns null for an index at or past Count. A negative index throws from List.
        /// </summary>
        public Tuple<int, double> this[int index] => index >= Count ? null : new Tuple<int, double>(X_Raw[index], Y_Raw[index]);

        /// <summary>
        /// With selectedBit 0 each value is scaled by factor. Otherwise, 1-based bit selectedBit of
        /// the value truncated to Int64 gives either bitOffset or bitOffset+1. For example, bit 3
        /// of 5 (binary 101) is set, so the output is bitOffset+1.
        /// </summary>
        public double[] GetScaledDataMinMax(double factor, int nanCount, int selectedBit, int bitOffset)
        {
            double[] arr = GetArr(nanCount);

            for (int i = 0; i < Count; i++)
            {
                int target = nanCount + i;
                if (selectedBit == 0)// No bit
                {
                    arr[target] = Y_Raw[i] * factor;
                }
                else // Compute Bit
                {
                    bool bitSet = ((Int64)Y_Raw[i] & (1L << (selectedBit - 1))) != 0;
                    arr[target] = bitSet ? bitOffset + 1 : bitOffset;
                }
            }
            return arr;
        }

        /// <summary>
        /// Example: factor 2, offset 1, nanCount 2 and raw [3] give [NaN, NaN, 7].
        /// </summary>
        public double[] GetScaledDataFactorOffset(double factor, double offset, int nanCount)
        {
            double[] arr = GetArr(nanCount);

            for (int i = 0; i < Count; i++)
            {
                arr[nanCount + i] = Y_Raw[i] * factor + offset;
            }
            return arr;
        }

        public void Add(Tuple<int, double> raw)
        {
            X_Raw.Add(raw.Item1);
            Y_Raw.Add(raw.Item2);
        }


        public void Add(SignalChunk other)
        {
            X_Raw.AddRange(other.X_Raw);
            Y_Raw.AddRange(other.Y_Raw);
        }


        public void RemoveFromStart(int count)
        {
            X_Raw.RemoveRange(0, count);
            Y_Raw.RemoveRange(0, count);
        }

        /// <summary>
        /// Moves the first count samples into a new chunk and removes them from this one. A count
        /// larger than Count throws from GetRange.
        /// </summary>
        public SignalChunk SplitFromStart(int count)
        {
            SignalChunk ret = new SignalChunk();
            ret.X_Raw.AddRange(X_Raw.GetRange(0, count));
            ret.Y_Raw.AddRange(Y_Raw.GetRange(0, count));
            RemoveFromStart(count);
            return ret;
        }

        public void Clear()
        {
            X_Raw.Clear();
            Y_Raw.Clear();
        }

        /// <summary>
        /// Only the NaN prefix is filled here. Callers write the samples after it.
        /// </summary>
        private double[] GetArr(int nanCount)
        {
            double[] arr = new double[nanCount + Count];
            for (int i = 0; i < nanCount; i++)
                arr[i] = double.NaN;

            return arr;
        }
    }
}
