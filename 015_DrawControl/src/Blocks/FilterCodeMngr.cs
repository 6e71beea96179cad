/*
 * Generates the C text for a z or s filter block from its parameter list: an IdleRunStep, a
 * RunStep and an empty StateUpdateStep, each named with the filter block type as prefix.
 * GetResultCCode first fills shared static flag lists that mark which coefficients and which
 * history slots are used, and the generators then read those lists. Coefficients sit at list
 * indices 3 to 13, with input coefficients at 3 to 8 and output coefficients at 9 to 13. Input
 * history is kept in Memory1 to Memory5 and output history in Memory6 to Memory10. In efficient
 * mode, coefficient values are written as literals and zero coefficients are left out; otherwise
 * the C code refers to parameter names numbered one above their list index.
 */
using DrawControl.BlocksLibrary;
using PCSuiteCommons;
using System.Collections.Generic;
using System.Text;

namespace DrawControl.Blocks
{
    public static class FilterCodeMngr
    {
        #region members
        // number of params for z filters blocks
        public const int ZFilCoeffCount = 11;
        // number of params for s filters blocks
        public const int SFilCoeffCount = 12;
        // Idx of the first coefficient in both z and s filters
        public const int CoeffStartIdx = 3;
        // number of input parameters in z filter is 6 (idx 3-8)
        public const int ZFilInputParamsCount = 6;
        // number of output parameters in z filter is 5 (idx 9-13)
        public const int ZFilOutputParamsCount = 5;
        // number of input parameters in s filter is 6 (idx 3-8)
        public const int SFilInputParamsCount = 6;
        // number of output parameters in s filter is 6
        public const int SFilOutputParamsCount = 6;

        /// <summary>
        /// These static members are overwritten at the start of every GetResultCCode call and read
        /// by the private generators, so those methods produce correct text only within such a
        /// call.
        /// </summary>
        private static bool _IsEfficientCode { get; set; }

        private static List<bool> _PutInputParams { get; set; } = new List<bool>();
        private static List<bool> _PutOutputParams { get; set; } = new List<bool>();
        private static List<bool> _PutInputMemory { get; set; } = new List<bool>();
        private static List<bool> _PutOutputMemory { get; set; } = new List<bool>();

        #endregion

        #region main AST generation methods

        /// <summary>
        /// blockParams must reach index 13; index 0 selects efficient mode when its value is 1,
        /// index 1 holds the input order and index 2 the output count.
        /// </summary>
        public static string GetResultCCode(List<ParamData> blockParams, string filterBlockType)
        {
            StringBuilder sb = new StringBuilder();

            // The order of these steps matters: the parameter flags read _IsEfficientCode, and the
            // memory flags read the parameter flags.
            _IsEfficientCode = blockParams[0].Value == 1;
            _PutInputParams = CalculateInputParamFlags(blockParams);
            _PutOutputParams = CalculateOutputParamFlags(blockParams);
            _PutInputMemory = CalculateInputMemoryFlags();
            _PutOutputMemory = CalculateOutputMemoryFlags();

            GenerateIdleFunc(sb, blockParams, filterBlockType);
            sb.AppendLine();
            GenerateRunStepFunc(sb, blockParams, filterBlockType);
            sb.AppendLine();
            GenerateStateUpdateFunc(sb, filterBlockType);

            return sb.ToString();
        }

        private static void GenerateIdleFunc(StringBuilder sb, List<ParamData> blockParams, string filterBlockType)
        {
            GenerateFuncHeader(sb, "IdleRunStep", filterBlockType);

			if (_IsEfficientCode)
			{
                // calculate sum of all denominator parameters (output)
                double denominatorSum = CalculateDenominatorSum(blockParams);

				sb.Append($"\t_Out1 = ");

                // With enabled input coefficients 0.2 and 0.3 and output coefficient −0.5, the
                // denominator is 1 − 0.5 = 0.5 and the line becomes _Out1 = _In1 * 1.0; a
                // denominator of exactly 0 gives the constant 0.0 instead.
                sb.AppendLine(denominatorSum != 0 ? "_In1 * " + (CalculateInputParamsSum(blockParams) / denominatorSum).ToHumanDisplay() + ";" : "0.0;");
                InsertIdleInputMemoryLines(sb, false);
                InsertIdleOutputMemoryLines(sb, false, denominatorSum == 0);
            }
            else
            {
                // The same value at index 2 serves as the output count in
                // CalculateOutputParamFlags; when it is nonzero the generated code computes the
                // denominator at run time and guards the division.
                int shouldHandleDenominatorSum = (int)blockParams[2].Value;
                bool shouldHandleDenominatorSumZero = shouldHandleDenominatorSum != 0;
                if (shouldHandleDenominatorSumZero)
                {
                    sb.Append("\tlong double denominator_sum = 1.0");
                    // Walks list indices 9 to 13, maps each to flag index 0 to 4 and emits the
                    // name numbered index+1, so the parameter names run from 10 to 14.
                    for (int i = CoeffStartIdx + ZFilInputParamsCount; i < CoeffStartIdx + ZFilInputParamsCount + ZFilOutputParamsCount; i++)
                    {
                        int paramIdx = i - 2; // because params are D0 in index 3, start from index 3 for param, and
                                              // then go only to 11 as params count
                        int outputParamCounter = paramIdx - ZFilInputParamsCount - 1;
                        if (_PutOutputParams[outputParamCounter])
                        {
                            sb.Append($" + _{ExpressionAnalysisHelper.ParamStr}{paramIdx + CoeffStartIdx}");
                        }
                    }
                    sb.AppendLine(";").AppendLine();
                }

                if (shouldHandleDenominatorSum != 0)
                {
                    sb.AppendLine("\tif (denominator_sum != 0.0)").AppendLine("\t{").Append("\t\t_Out1 = _In1 * (");
                }
                else
                {
                    // With no output coefficients the denominator would be just 1, so no division
                    // or guard is emitted.
                    sb.Append("\t_Out1 = _In1 * (");
                }
                bool firstParam = true;
                for (int i = CoeffStartIdx; i < CoeffStartIdx + ZFilInputParamsCount; i++)
                {
                    int paramIdx = i - 2; // because params are D0 in index 3, start from index 3 for param (and not 5),
                                          // and for the parameter name we should have the value of the param index.
                    int outIdx = paramIdx - 1;
                    if (_PutInputParams[outIdx])
                    {
                        // List indices 3 to 8 become names 4 to 9; " + " is placed only between
                        // terms, and the first enabled term gets none.
                        sb.Append(!firstParam ? " + " : "").Append($"_{ExpressionAnalysisHelper.ParamStr}{paramIdx + CoeffStartIdx}");
                        firstParam = false;
                    }
                }
                sb.AppendLine((shouldHandleDenominatorSum != 0? ") / denominator_sum;" : ");"));
                InsertIdleInputMemoryLines(sb, shouldHandleDenominatorSumZero);
                InsertIdleOutputMemoryLines(sb, shouldHandleDenominatorSumZero, false);
                if (shouldHandleDenominatorSum != 0)
                {
                    // When the runtime denominator is zero, the output and the output history are
                    // set to 0.0, while the input history still takes _In1.
                    sb.AppendLine("\t}").AppendLine("\telse").AppendLine("\t{")
                          .AppendLine("\t\t_Out1 = 0.0;");

					InsertIdleInputMemoryLines(sb, true);
                    InsertIdleOutputMemoryLines(sb, true, true);

					sb.AppendLine("\t}");
                }
            }
            GenerateFuncEnd(sb, "IdleRunStep");
        }
        /// <summary>
        /// Starts at 1 for the leading output coefficient, then adds the enabled coefficients at
        /// list indices 9 to 13.
        /// </summary>
        private static double CalculateDenominatorSum(List<ParamData> blockParams)
        {
            double sum = 1d;
            for (int paramIdx = 9, outputParamIdx = 0; paramIdx < 14; paramIdx++, outputParamIdx++)
            {
                if (_PutOutputParams[outputParamIdx])
                {
                    sum += blockParams[paramIdx].Value;
                }
            }
            return sum;
        }

        /// <summary>
        /// Fills each used input history slot, Memory1 to Memory5, with the current input, as if
        /// the input had been constant; insideIf only adds a tab for lines inside the generated if
        /// block.
        /// </summary>
        private static void InsertIdleInputMemoryLines(StringBuilder sb, bool insideIf)
        {
            string tabsString = insideIf ? "\t\t" : "\t";

            for (int i = 1; i < ZFilInputParamsCount; i++)
            {
                int outIdx = i - 1;
                if (_PutInputMemory[outIdx])
                {
                    sb.AppendLine($"{tabsString}_Memory{i} = _In1;");
                }
            }
        }

        /// <summary>
        /// Fills each used output history slot, Memory6 to Memory10, with _Out1, or with 0.0 when
        /// the denominator is zero.
        /// </summary>
        private static void InsertIdleOutputMemoryLines(StringBuilder sb, bool insideIf, bool dominatorSumIsZero)
        {
            string outputStr = dominatorSumIsZero ? "0.0" : "_Out1";
            string tabsString = insideIf ? "\t\t" : "\t";

            for (int i = SFilInputParamsCount; i < ZFilCoeffCount; i++)
            {
                int outIdx = i - 6;
                if (_PutOutputMemory[outIdx])
                {
                    sb.AppendLine($"{tabsString}_Memory{i} = {outputStr};");
                }
            }
        }

        /// <summary>
        /// Sums the enabled coefficients at list indices 3 to 8, which is
        /// the numerator of the efficient idle gain.
        /// </summary>
        private static double CalculateInputParamsSum(List<ParamData> blockParams)
        {
            double sum = 0d;
            for (int paramIdx = CoeffStartIdx, inputParamIdx = 0; paramIdx < CoeffStartIdx + ZFilInputParamsCount; paramIdx++, inputParamIdx++)
            {
                if (_PutInputParams[inputParamIdx])
                {
                    sum += blockParams[paramIdx].Value;
                }
            }
            return sum;
        }

        /// <summary>
        /// Emits _Out1 as the sum of input coefficients times _In1 and Memory1 to Memory5, minus
        /// the sum of output coefficients times Memory6 to Memory10, then shifts both histories by
        /// one step.
        /// </summary>
        private static void GenerateRunStepFunc(StringBuilder sb, List<ParamData> blockParams, string filterBlockType)
        {
            GenerateFuncHeader(sb, "RunStep", filterBlockType);
            sb.Append("\t_Out1 = ");
            bool isFirstInputAdded = false;
            for (int inputParamIdx = 0; inputParamIdx < SFilInputParamsCount; inputParamIdx++)
            {
                if (_PutInputParams[inputParamIdx])
                {
                    // Flag index k maps to list index 3+k and to the name k+4; for example, k = 0
                    // uses list index 3 with _In1, and k = 2 uses list index 5 with Memory2.
                    int paramIdx = CoeffStartIdx + inputParamIdx + 1;
                    string plusString = isFirstInputAdded ? " + " : " ";
                    string param = _IsEfficientCode ? blockParams[paramIdx - 1].Value.ToHumanDisplay() : $"_{ExpressionAnalysisHelper.ParamStr}{paramIdx}";
                    sb.Append(plusString + param + " * " + (inputParamIdx == 0 ? "_" + ExpressionAnalysisHelper.InputStr + "1" : $"_{ExpressionAnalysisHelper.MemoryStr}{inputParamIdx}"));
                    isFirstInputAdded = true;
                }
            }
			for (int memoryIdx = SFilInputParamsCount; memoryIdx < ZFilCoeffCount; memoryIdx++)
			{
				// Memory slot m from 6 to 10 pairs with list index m+3, that is 9 to 13, and flag
				// index m−6.
				int paramIdx = CoeffStartIdx + memoryIdx + 1;
				int outIdx = memoryIdx - SFilInputParamsCount;
                string param = _IsEfficientCode ? blockParams[paramIdx - 1].Value.ToHumanDisplay() : $"_{ExpressionAnalysisHelper.ParamStr}{paramIdx}";
                if (_PutOutputParams[outIdx])
				{
					sb.Append($" - {param} * _{ExpressionAnalysisHelper.MemoryStr}{paramIdx - 1 - CoeffStartIdx}");
					isFirstInputAdded = true;
				}
			}
            if (!isFirstInputAdded)
            {
                sb.Append(" 0.0");
            }
            sb.AppendLine(";");

			// Shifts from the highest slot down, so each slot copies its neighbour before that
			// neighbour is overwritten; running upward would spread _In1 into every slot.
			for (int memoryIdx = SFilInputParamsCount - 1; memoryIdx > 0; memoryIdx--)
			{
                if (_PutInputMemory[memoryIdx - 1])
				{
				    sb.AppendLine($"\t_{ExpressionAnalysisHelper.MemoryStr}{memoryIdx} = " + (memoryIdx == 1 ? "_" + ExpressionAnalysisHelper.InputStr + "1;" : $"_{ExpressionAnalysisHelper.MemoryStr}{memoryIdx - 1};"));
				}
			}
			// Output history shifts the same way, from Memory10 down to Memory6, and Memory6 takes
			// the newly computed _Out1.
			for (int memoryIdx = SFilCoeffCount - 2; memoryIdx >= SFilInputParamsCount; memoryIdx--)
            {
				if (_PutOutputMemory[memoryIdx - SFilInputParamsCount])
				{
					sb.AppendLine($"\t_{ExpressionAnalysisHelper.MemoryStr}{memoryIdx} = " + (memoryIdx == SFilInputParamsCount ? "_" + ExpressionAnalysisHelper.OutputStr + "1;" : $"_{ExpressionAnalysisHelper.MemoryStr}{memoryIdx - 1};"));
				}
			}
			GenerateFuncEnd(sb, "RunStep");
        }

        private static void GenerateStateUpdateFunc(StringBuilder sb, string filterBlockType)
        {
            GenerateFuncHeader(sb, "StateUpdateStep", filterBlockType);
            sb.AppendLine("\t // no state update code for this block");
            GenerateFuncEnd(sb, "StateUpdateStep");
        }

        /// <summary>
        /// Produces the "void Type_Func(void)" signature with an opening brace; GenerateFuncEnd
        /// closes it with a comment that names the function.
        /// </summary>
        private static void GenerateFuncHeader(StringBuilder sb, string funcType, string filterBlockType)
        {
            sb.AppendLine("void " + filterBlockType + "_" + funcType + "(void)")
                .AppendLine("{");
        }

        private static void GenerateFuncEnd(StringBuilder sb, string funcType)
        {
            sb.AppendLine("} // end of " + funcType);
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Enables the first order+1 coefficients, since index 0 is the current-input term; with an
        /// order of 2 and non-efficient code the flags are T,T,T,F,F,F, and in efficient mode zero
        /// coefficients are also false.
        /// </summary>
        private static List<bool> CalculateInputParamFlags(List<ParamData> blockParams)
        {
            List<bool> inputParams = new List<bool>();
            int numOfInputs = (int) blockParams[1].Value;
            for (int i = CoeffStartIdx; i < CoeffStartIdx + ZFilInputParamsCount; i++)
            {
                if (i - CoeffStartIdx > numOfInputs)
                {
                    inputParams.Add(false);
                    continue;
                }

                inputParams.Add(!_IsEfficientCode || blockParams[i].Value != 0);
			}
            return inputParams;
        }
        /// <summary>
        /// Enables the first count output coefficients; a count of 2 gives T,T,F,F,F.
        /// </summary>
        private static List<bool> CalculateOutputParamFlags(List<ParamData> blockParams)
        {
            List<bool> outputParams = new List<bool>();
            int numOfOutputs = (int)blockParams[2].Value;
            for (int i = CoeffStartIdx + ZFilInputParamsCount; i < CoeffStartIdx + ZFilInputParamsCount + ZFilOutputParamsCount; i++)
            {
                if (i - ZFilInputParamsCount - CoeffStartIdx + 1 > numOfOutputs)
                {
                    outputParams.Add(false);
                    continue;
                }

                outputParams.Add(!_IsEfficientCode || blockParams[i].Value != 0);
            }
            return outputParams;
        }

        /// <summary>
        /// Marks history slots 1 up to the highest enabled input term; input flags T,T,T,F,F,F give
        /// last index 2 and memory flags T,T,F,F,F, and if only the index 0 term is used, no slots
        /// are marked.
        /// </summary>
        private static List<bool> CalculateInputMemoryFlags()
        {
            List<bool> memoryParams = new List<bool>();
            int lastMemoryIdx = 0;
            for (int i = SFilInputParamsCount - 1; i >= 0; i--)
            {
                if (_PutInputParams[i])
                {
                    lastMemoryIdx = i;
                    break;
                }
			}
			//lastMemoryIdx is the index of the last param that will be used, but we need the index of the last memory (=param number, 1 based and not 0 based)
			for (int i = 1; i < SFilInputParamsCount; i++)
			{
				memoryParams.Add(i <= lastMemoryIdx);
			}
            return memoryParams;
		}

        /// <summary>
        /// Searches output flags 4 down to 0 for the last enabled one and marks slots up to it;
        /// flags T,T,F,F,F give memory flags T,T,F,F,F, and with no enabled outputs the start value
        /// −1 leaves every slot unmarked.
        /// </summary>
        private static List<bool> CalculateOutputMemoryFlags()
        {
            List<bool> memoryParams = new List<bool>();
            int lastMemoryIdx = -1;
            for (int i = SFilOutputParamsCount - 2; i >= 0; i--)
            {
                if (_PutOutputParams[i])
                {
                    lastMemoryIdx = i;
                    break;
                }
            }
            //lastMemoryIdx is the index of the last param that will be used, but we need the index of the last memory (=param number, 1 based and not 0 based)
            for (int i = 0; i < SFilOutputParamsCount-1; i++)
            {
                memoryParams.Add(i <= lastMemoryIdx);
            }
			return memoryParams;
		}
        #endregion
    }
}
