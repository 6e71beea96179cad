/*
 * Builds each built-in block with its fixed type string, display name, colour and default
 * ActionData, so a caller gets a ready block from one static call. Every method first calls
 * CreateStructureData. Most then build an ActionData whose Type repeats the type string and whose
 * ParamsDataContainer holds the default parameters, and pass both to the block's constructor.
 * Subsystem, state machine, expression, sum, C functions and the two filters may be created once
 * per process: each checks and sets a private static flag before construction, and a second call
 * throws. The other methods can be called any number of times, and terminator and zero blocks can
 * also take an ID from IDManager.
 */
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Blocks.Subsystem;
using DrawControl.BlocksLibrary;
using DrawControl.Properties;
using QualaTix;
using MindFusionBlock = MindFusion.Diagramming.Wpf.DiagramNode;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DrawControl
{
    public static class BuiltInBlocksFactory
    {
        /// <summary>
        /// Type strings of the built-in blocks, spelled exactly as the factory methods below set
        /// StructureData.Type and ActionData.Type. Examples are "0.0" for the zero block, and
        /// "s-Filter" with a hyphen next to "zFilter" without one. The list is public, static and
        /// mutable, so any caller can change it for the whole process.
        /// </summary>
        public static List<string> HardCodedBlocksTypes = new List<string>()
        {
            "Subsystem",
            "StateMachine", 
            "Terminator",
            "0.0",
            "CExpression",
            "Sum",
            "CFunctions",
            "zFilter",
            "s-Filter",
            "SInPort",
            "SOutPort",
            "State",
            "Function",
            "Includes",
            "SignalPort",
            "StateVar",
            "To",
            "From",
        };

        /// <summary>
        /// One flag per once-only block type. Its factory method sets it to true on the first call,
        /// and nothing in this class sets it back, so a second call in the same process throws. The
        /// flag is set before the block is constructed, so a constructor that throws still counts
        /// as the one creation.
        /// </summary>
        private static bool _SubCreated = false;
        private static bool _StateMachineCreated = false;
        private static bool _ExprCreated = false;
        private static bool _SumCreated = false;
        private static bool _FuncCreated = false;
        private static bool _ZCreated = false;
        private static bool _SCreated = false;
        /// <summary>
        /// Shared first step of every factory method. Name and DefaultName both get the display
        /// name, which can differ from the type string: type "zFilter" gets name "z-Filter", and
        /// type "0.0" gets name "Zero".
        /// </summary>
        private static Blocks.StructureData CreateStructureData(string type, string name, Color color)
        {
            var structData = new Blocks.StructureData()
            {
                Type = type,
                Name = name,
                DefaultName = name,
                Color = color,
            };

            return structData;
        }

        /// <summary>
        /// From and To blocks get an ActionData that holds only its Type, with no ParamsData. They
        /// may be created any number of times.
        /// </summary>
        public static Blocks.FromBlock CreateFromBlock()
        {
            var structData = CreateStructureData("From", "From", Colors.DarkOrange);
            var adata = new Blocks.ActionData()
            {
                Type = "From"
            };
            return new Blocks.FromBlock(adata, structData);
        }

        /// <summary>
        /// Same shape as CreateFromBlock, with type "To" and a dark blue colour.
        /// </summary>
        public static Blocks.ToBlock CreateToBlock()
        {
            var structData = CreateStructureData("To", "To", Colors.DarkBlue);
            var adata = new Blocks.ActionData()
            {
                Type = "To"
            };
            return new Blocks.ToBlock(adata, structData);
        }

        /// <summary>
        /// The port blocks, Includes and Globals get null as their first constructor argument where
        /// other blocks get an ActionData, so only the StructureData is built for them. Type
        /// "SInPort" is given the display name "In".
        /// </summary>
        public static Blocks.Ports.Blocks.SubsystemInputPortBlock CreateSubsystemInPortBlock()
        {
            var structData = CreateStructureData("SInPort", "In", Colors.Blue);
            return new Blocks.Ports.Blocks.SubsystemInputPortBlock(null, structData);
        }

        public static IncludesBlock CreateIncludesBlock()
        {
            var structData = CreateStructureData("Includes", "Includes", Colors.DarkGray);
            return new IncludesBlock(null, structData);
        }

        /// <summary>
        /// Type "SignalPort" is shown under the name "SignalIn". The type string, not the name, is
        /// what matches the entry in HardCodedBlocksTypes.
        /// </summary>
        public static Blocks.Ports.Blocks.SignalPortBlock CreateStateMachineSignalPortBlock()
        {
            var structData = CreateStructureData("SignalPort", "SignalIn", Colors.Red);
            return new Blocks.Ports.Blocks.SignalPortBlock(null, structData);
        }

        /// <summary>
        /// Type "SOutPort" is shown as "Out" in green, the counterpart of the blue "In" port above.
        /// </summary>
        public static Blocks.Ports.Blocks.SubsystemOutputPortBlock CreateSubsystemOutPortBlock()
        {
            var structData = CreateStructureData("SOutPort", "Out", Colors.Green);
            return new Blocks.Ports.Blocks.SubsystemOutputPortBlock(null, structData);
        }
        
        public static Blocks.Ports.Blocks.StateVariablePortBlock CreateStateMachineStateVariablePortBlock()
        {
            var structData = CreateStructureData("StateVar", "StateVar", Colors.Blue);
            return new Blocks.Ports.Blocks.StateVariablePortBlock(null, structData);
        }

        /// <summary>
        /// Type and name are both "SignalOut", the outgoing counterpart of the SignalPort block
        /// above.
        /// </summary>
        public static Blocks.Ports.Blocks.SignalOutPortBlock CreateStateMachineSignalOutPortBlock()
        {
            var structData = CreateStructureData("SignalOut", "SignalOut", Colors.DarkRed);
            return new Blocks.Ports.Blocks.SignalOutPortBlock(null, structData);
        }

        /// <summary>
        /// Once-only: the first call sets the flag and builds the block, and every later call
        /// throws with the localized message from the Local resources. The colour is transparent,
        /// and "A" is passed through unchanged as the third constructor argument.
        /// </summary>
        public static Blocks.Subsystem.SubsystemBlock CreateSubsystemBlock()
        {
            if (_SubCreated)
                throw new Exception(Local.BuiltInBlocksFactory_SubsystemBlockAlreadyCreated);
            else
                _SubCreated = true;

            var structData = CreateStructureData("Subsystem", "Subsystem", Colors.Transparent);
            return new SubsystemBlock(null, structData, "A");
        }

        /// <summary>
        /// Once-only like the subsystem block, but its exception text is a fixed English string
        /// rather than a Local resource. The constructor gets null, an ActionData and the same "A"
        /// argument that the subsystem block gets.
        /// </summary>
        public static Blocks.StateMachine.StateMachineBlock CreateStateMachineBlock()
        {
            if (_StateMachineCreated)
                throw new Exception("StateMachineBlock was already created");
            else
                _StateMachineCreated = true;

            var structData = CreateStructureData("StateMachine", "StateMachine", Colors.Transparent);
            var adata = new Blocks.ActionData()
            {
                Type = "StateMachine"
            };
            return new Blocks.StateMachine.StateMachineBlock(null, adata, structData, "A");
        }
        
        public static Blocks.ExpressionBlock CreateExpressionBlock()
        {
            if (_ExprCreated)
                throw new Exception(Local.BuiltInBlocksFactory_ExpressionBlockAlreadyCreated);
            else
                _ExprCreated = true;

            // The same RGB green (1, 204, 8) colours the expression, sum, C functions and both
            // filter blocks.
            var structData = CreateStructureData("CExpression", "Expression", Color.FromRgb(0x01, 0xCC, 0x08));
            var adata = new Blocks.ActionData()
            {
                Type = "CExpression",
                CustomCode = "_" + ExpressionAnalysisHelper.OutputStr + "1 = _" + ExpressionAnalysisHelper.InputStr + "1 * _" + ExpressionAnalysisHelper.ParamStr + "1;",
                ParamsData = new ParamsDataContainer()
                {
                    BlockType = "CExpression",
                    Parameters = new List<ParamData>()
                    {
                        new ExpressionBlockParamData()
                        {
                            BlockType = "CExpression",
                            Name = "Parameter1",
                        }
                    }
                }
            };
            return new Blocks.ExpressionBlock(adata, structData);
        }

        /// <summary>
        /// Not once-only. Its ActionData gets an empty ParamsDataContainer with neither BlockType
        /// nor Parameters set, unlike the blocks that fill theirs with defaults.
        /// </summary>
        public static FunctionBlock CreateSMFunctionBlock()
        {
            var structData = CreateStructureData("Function", "Function", Colors.Brown);
            var adata = new Blocks.ActionData()
            {
                Type = "Function",
                ParamsData = new ParamsDataContainer()
            };
            return new FunctionBlock(adata, structData);
        }
        /// <summary>
        /// Built like the port blocks, from null and the structure data only, in cornsilk. It may
        /// be created repeatedly.
        /// </summary>
        public static GlobalsBlock CreateGlobalsBlockBlock()
        {
            var structData = CreateStructureData("Globals", "Globals", Colors.Cornsilk);
            return new GlobalsBlock(null, structData);
        }
        /// <summary>
        /// Once-only. The ActionData carries only its Type and no ParamsData, so no default
        /// parameters are set here.
        /// </summary>
        public static Blocks.SumBlock CreateSumBlock()
        {
            if (_SumCreated)
                throw new Exception(Local.BuiltInBlocksFactory_SumBlockAlreadyCreated);
            else
                _SumCreated = true;
            
            var structData = CreateStructureData("Sum", "Sum", Color.FromRgb(0x01, 0xCC, 0x08) );
            var adata = new Blocks.ActionData()
            {
                Type = "Sum",
            };
            return new Blocks.SumBlock(adata, structData);
        }

        /// <summary>
        /// Repeatable. The ActionData holds only its Type, in the same way as the sum block but
        /// without the once-only check.
        /// </summary>
        public static StateBlock CreateStateBlock()
        {
            var structData = CreateStructureData("State", "State", Colors.Orange);
            var adata = new Blocks.ActionData()
            {
                Type = "State",
            };
            return new StateBlock(adata, structData);
        }

        /// <summary>
        /// Once-only. Uses the same default parameter setup as the expression block: one
        /// ExpressionBlockParamData named "Parameter1" under block type "CFunctions". It sets no
        /// default CustomCode.
        /// </summary>
        public static Blocks.FunctionsBlock CreateFunctionsBlock()
        {
            if (_FuncCreated)
                throw new Exception(Local.BuiltInBlocksFactory_FunctionBlockAlreadyCreated);
            else
                _FuncCreated = true;

            var structData = CreateStructureData("CFunctions", "CFunctions", Color.FromRgb(0x01, 0xCC, 0x08));
            var adata = new Blocks.ActionData()
            {
                Type = "CFunctions",
                ParamsData = new ParamsDataContainer()
                {
                    BlockType = "CFunctions",
                    Parameters = new List<ParamData>()
                    {
                        new ExpressionBlockParamData()
                        {
                            BlockType = "CFunctions",
                            Name = "Parameter1",
                        }
                    }
                }
            };
            return new Blocks.FunctionsBlock(adata, structData);
        }

        
        /// <summary>
        /// Once-only. The defaults are an efficient-code flag of 0, numerator and denominator
        /// orders of 1, and coefficients b0 to b5 and a1 to a5, with only b0 set to 1. The list
        /// always holds these six b entries and five a entries, whatever the order values say.
        /// </summary>
        public static Blocks.ZFilterBlock CreateZFilterBlock()
        {
            if (_ZCreated)
                throw new Exception(Local.BuiltInBlocksFactory_ZFilterBlockAlreadyCreated);
            else
                _ZCreated = true;

            new Blocks.ZFilterBlock();

            var structData = CreateStructureData("zFilter", "z-Filter", Color.FromRgb(0x01, 0xCC, 0x08));
            var adata = new Blocks.ActionData()
            {
                Type = "zFilter",
                ParamsData = new ParamsDataContainer()
                {
                    BlockType = "zFilter",
                    Parameters = new List<ParamData>()
                    {
                        new ParamData()
                        {
                            // The first three entries take their names from
                            // HardCodedBlocksHelpTexts constants that the s-filter also uses. The
                            // coefficients after them are named by literal strings, each tagged
                            // with BlockType "zFilter".
                            BlockType = "zFilter",
                            Name = Blocks.HardCodedBlocksHelpTexts.FilterBlockEfficientCodeParamName,
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = Blocks.HardCodedBlocksHelpTexts.FilterBlockNumeratorOrderParamName,
                            Value  = 1
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = Blocks.HardCodedBlocksHelpTexts.FilterBlockDenominatorOrderParamName,
                            Value  = 1
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "b0",
                            Value  = 1
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "b1",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "b2",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "b3",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "b4",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "b5",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "a1",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "a2",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "a3",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "a4",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "zFilter",
                            Name = "a5",
                            Value  = 0
                        },
                    }
                }
            };
            
            // The block gets the ActionData holding the full coefficient list above, together with
            // the structure data named "z-Filter".
            return new Blocks.ZFilterBlock(adata, structData);
        }


        /// <summary>
        /// Once-only. It shares the three leading parameters with the z-filter and then holds two
        /// coefficient sets. The first set is b̃0 to b̃5 and ã1 to ã5, all 0. The second set is b5
        /// down to b0 and then a5 down to a0, in descending order, where only b0 and a0 are 1. That
        /// makes 26 parameters in all, and unlike the z-filter this list includes an a0 entry.
        /// </summary>
        public static Blocks.SFilterBlock CreateSFilterBlock()
        {
            if (_SCreated)
                throw new Exception(Local.BuiltInBlocksFactory_SFilterBlockAlreadyCreated);
            else
                _SCreated = true;

            new Blocks.SFilterBlock();

            var structData = CreateStructureData("s-Filter", "s-Filter", Color.FromRgb(0x01, 0xCC, 0x08));
            var adata = new Blocks.ActionData()
            {
                Type = "s-Filter",
                ParamsData = new ParamsDataContainer()
                {
                    BlockType = "s-Filter",
                    Parameters = new List<ParamData>()
                    {
                        new ParamData()
                        {
                            // The three leading names are the same constants as in the z-filter.
                            // The same parameter name therefore appears under two BlockType
                            // values, "zFilter" and "s-Filter".
                            BlockType = "s-Filter",
                            Name = Blocks.HardCodedBlocksHelpTexts.FilterBlockEfficientCodeParamName,
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = Blocks.HardCodedBlocksHelpTexts.FilterBlockNumeratorOrderParamName,
                            Value  = 1
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = Blocks.HardCodedBlocksHelpTexts.FilterBlockDenominatorOrderParamName,
                            Value  = 1
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b̃0",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b̃1",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b̃2",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b̃3",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b̃4",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b̃5",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "ã1",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "ã2",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "ã3",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "ã4",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "ã5",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b5",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b4",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b3",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b2",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b1",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "b0",
                            Value  = 1
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "a5",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "a4",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "a3",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "a2",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "a1",
                            Value  = 0
                        },
                        new ParamData()
                        {
                            BlockType = "s-Filter",
                            Name = "a0",
                            Value  = 1
                        },
                    }
                }
            };
            
            // The ActionData passed here carries all 26 default entries in the order listed, with
            // the tilde set first and the descending plain set last.
            return new Blocks.SFilterBlock(adata, structData);
        }

        /// <summary>
        /// Repeatable. Builds a terminator with display name "Term.", colour white and one
        /// parameter, "TerminatorParam", that has no value. It is declared to return NormalBlock
        /// although it constructs a TerminatorBlock.
        /// </summary>
        public static Blocks.NormalBlock CreateTerminatorBlock(bool createID = false)
        {
            var structData = CreateStructureData("Terminator", "Term.", Colors.White);
            var block = new Blocks.TerminatorBlock(new Blocks.ActionData()
            {
                Type = "Terminator",
                ParamsData = new ParamsDataContainer()
                {
                    BlockType = "Terminator",
                    Parameters = new List<ParamData>()
                    {
                        new ParamData()
                        {
                            BlockType = "Terminator",
                            Name = "TerminatorParam",
                        }
                    }
                }
            }, structData);

            // Only when createID is true does the block get an ID, from
            // IDManager.Instance.GetIDForDummyBlock. With the default false, AData.ID is left as
            // the ActionData initializer leaves it.
            if (createID)
                block.AData.ID = IDManager.Instance.GetIDForDummyBlock();

            return block;
        }

        /// <summary>
        /// Same shape as CreateTerminatorBlock, with type "0.0", name "Zero" and one valueless
        /// parameter "ZeroParam", also returned as NormalBlock.
        /// </summary>
        public static Blocks.NormalBlock CreateZeroBlock(bool createID = false)
        {
            var structData = CreateStructureData("0.0", "Zero", Colors.White);
            var block = new Blocks.ZeroBlock(new Blocks.ActionData()
            {
                Type = "0.0",
                ParamsData = new ParamsDataContainer()
                {
                    BlockType = "0.0",
                    Parameters = new List<ParamData>()
                    {
                        new ParamData()
                        {
                            BlockType = "0.0",
                            Name = "ZeroParam",
                        }
                    }
                }
            }, structData);

            // Works the same way as the terminator: an ID is drawn only when the caller passes
            // true.
            if (createID)
                block.AData.ID = IDManager.Instance.GetIDForDummyBlock();

            return block;
        }
    }
}
