/*
 * Converts the prepared schemes, libraries and state-machine data into the text of one C source
 * file for the controller firmware. Convert first counts down-sampling transitions and registers
 * each block's gap and offset in the result, then builds each scheme's section in its own
 * StringBuilder. After that it writes the shared parts into a C_Hash in a fixed order: offline
 * marker, header comment, includes/defines/globals/data structure, down-sampling functions, scheme
 * sections, dummy main, and the offline marker again. The DCCtoC_Result object is shared state
 * throughout: scheme processing fills it (code per scheme, out allocations, CCC values), and later
 * writers read it back. The code and hash taken from the C_Hash are returned in that same result.
 */
using DrawControl.BlocksLibrary;
using QualaTix;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using static DrawControl.Utilities.DCCtoC_Result;

namespace DrawControl.Utilities
{
	// Definitions
	// ==================

	/// <summary>
	///	The main code generation for C
	/// </summary>
	internal static class DCCtoC
	{

		// Main convert
		// ===========================================

		/// <summary>
		/// Performs the code generation to C
		/// </summary>
		public static DCCtoC_Result Convert(DCCtoC_Params p)
		{
			// The result is created from the parameters and collects everything later passes read:
			// NDSS, gap/offset registrations, generated code per scheme and the final text and
			// hash.
			DCCtoC_Result res = new DCCtoC_Result(p);

			// Prepare the Per scheme Down Sampling gap/offset mechanism
			// ==========================

			foreach (DCCtoC_Scheme scheme in p.Schemes.Where(d => d.Use))    // iterate only on schemes we need to use
			{
				// NDSS - Number of down samplings per scheme
				List<DCCtoC_Block> blocks = scheme.SortedBlocks.Where(b => !b.IsDummy).ToList();        // remove dummies
				// Counts adjacent pairs whose gap/offset differs and where the second one is not
				// the default, e.g. gaps default, 4, 4, 2 give a count of 2 (default→4 and 4→2).
				// With zero or one block the loop body never runs and the count stays 0.
				int cnt = 0;
				for (int i = 0; i < blocks.Count - 1; ++i)
				{
					// Use the next block (the one after it) - as conversion from gap to gap is best done from the source
					DCCtoC_Block nextBlock = blocks[i + 1];
					// CompareTo is used only for inequality here; the order it defines is not
					// needed, only whether two blocks share a gap/offset.
					if (blocks[i].CompareTo(nextBlock) != 0 &&                      // different gaps/offsets?
						nextBlock.HasGapOffset)                                     // not just the default gap and offset?
					{
						cnt++;
					}
				}
				// Unused schemes get no NDSS entry, because the loop above only visits schemes
				// with Use set.
				res.NDSS.Add(scheme.SchemeIdx, cnt);        // add also in case cnt=0 since we will have to deal with it in the code gen

				// Prepare the DownSampling parameters for the sorted blocks

				foreach (DCCtoC_Block block in blocks)             // removed dummies
					res.AddGapOffset(scheme.SchemeIdx, block);
			}


			// Prepare the code section
			// ===========================

			List<StringBuilder> cSections = new List<StringBuilder>();
			// Every scheme gets a section, including unused ones, because the prototypes and
			// DrawControlData reference the functions of every scheme; ProcessScheme writes empty
			// stubs for unused ones. The section order follows p.Schemes.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
			{
				// Scheme sections are built before any shared text, so AppendDefines and
				// AppendGapInitFuncs can read what ProcessScheme stored in res.
				cSections.Add(ProcessScheme(p, res, scheme));
			}


			// Now prepare the CFile text
			// ===========================
			C_Hash cFile = new C_Hash();
			// The marker line is not a C statement, so an offline build cannot compile as it
			// stands; writing it at both ends makes it visible at the top and the bottom of the
			// file.
			AppendOfflineComment(p, cFile);		// important to start this way
			AppendHeader(p, cFile);
			// Defines, globals and prototypes must precede the functions below, which use them by
			// name.
			AppendDefines(p, res, cFile);
			// The down-sampling functions come before the scheme sections, so their flag and
			// counter globals are already declared when scheme code tests the flags.
			AppendGapInitFuncs(p, res, cFile);

			// Scheme sections are added in the same order in which they were built.
			foreach (StringBuilder item in cSections)
				cFile.AppendStringBuilder(item);

			// main goes after every scheme function so it calls only functions that are already
			// defined.
			AppendMain(p, cFile);
			AppendOfflineComment(p, cFile);		// important to end this way

			// Rest CRC calculation
			cFile.Replace_gllCRC();

			// Results
			res.CHash = cFile.Hash;
			// The text is taken after the CRC placeholder replacement, so CCode holds the replaced
			// value rather than the placeholder.
			res.CCode = cFile.ToString();

			// The caller gets the same result object that the whole conversion filled.
			return res;
		}


		// Private functions
		// ===========================================

		private static void AppendHeader(DCCtoC_Params p, C_Hash sb)
		{
			// Header lines are written inside a C block comment, so the compiler ignores them.
			sb.AppendLine("/*");
			sb.AppendLine(" DrawControl.c");
			sb.AppendLine();
			// Creation time, suite version and firmware version use AppendLineNoHash; everything
			// else in the header uses AppendLine.
			sb.AppendLineNoHash(" Created on:\t\t\t\t" + GeneralServices.CommonStrings.ToDisplayDT(p.CreationTime));
			sb.AppendLine();
			sb.AppendLineNoHash(" PC Suite version:\t\t\t" + DCCtoC_Params.PCSuiteVersion);
			sb.AppendLine();
			// Built-in libraries are listed first, then user-defined ones, which matches the order
			// of the Library structs written later.
			AppendLibsInfo(p.Libraries.BuiltInLibraries, "Built-in libraries", sb);
			sb.AppendLine();
			AppendLibsInfo(p.Libraries.UserDefinedLibraries, "User-defined libraries", sb);
			sb.AppendLine();
			sb.AppendLine(" Draw Control file name:\t" + p.DCSFileName);
			sb.AppendLine(" Controller:\t\t\t\t" + p.Controller);
			sb.AppendLineNoHash(" FW version:\t\t\t\t" + p.FwVer);
			sb.AppendLine();
			sb.AppendLine(" Template author:\t\t\tAlex + Sam");
			// The template version is printed with a literal ".00" suffix, e.g. 3 becomes "3.00".
			sb.AppendLine($" Template version:\t\t\t{p.VersionOfTemplate}.00");
			sb.AppendLine("*/");
			sb.AppendLine();
		}

		/// <summary>
		/// Writes one comment block per library list, meant to sit inside the header comment.
		/// </summary>
		private static void AppendLibsInfo(List<LibraryData> libraries, string libName, C_Hash sb)
		{

			// The list title is always written, even when the list is empty.
			sb.AppendLine(" " + libName + ":");

			// An empty list writes a single "No libraries" line and returns, with no blank line
			// after it; the caller adds one.
			if (libraries.Count == 0)
			{
				sb.AppendLine(" No libraries");
				return;
			}

			// Each library gets file name, format version and version, followed by a blank line.
			foreach (LibraryData library in libraries)
			{
				sb.AppendLine(" Blocks library file:\t\t" + library.LibraryHeader.FileName);
				sb.AppendLine(" Library format version:\t" + library.LibraryHeader.FormatVersion);
				sb.AppendLine(" Library version:\t\t\t" + library.LibraryHeader.Version);
				sb.AppendLine();
			}
		}

		/// <summary>
		/// Writes everything that later code depends on by name: includes, numeric and signal
		/// defines, scheme index defines, globals, prototypes, the CCC arrays, the library chain
		/// and the DrawControlData struct. It reads res, which ProcessScheme has already filled for
		/// every scheme.
		/// </summary>
		private static void AppendDefines(DCCtoC_Params p, DCCtoC_Result res, C_Hash sb)
		{
			// Handle includes
			// =================
			List<DCCtoC_Include> libs = p.Libraries.GetAllC_Includes();

			// The user may declare the same header file several times in his state machines (ohter SMs... - rare but possible)
			// So, we start with a hash to make sure that header files for state machines are not already in the libraries\
			List<DCCtoC_Include> headerFiles = new List<DCCtoC_Include>();
			// Each state-machine header path is wrapped in a DCCtoC_Include so it can be compared
			// with the library includes.
			foreach (string fullHeaderFile in p.StateMachinesData.IncludesBlocksHeaders)
			{
				// Each path gets its own entry, even when the same path appears more than once.
				headerFiles.Add(new DCCtoC_Include(fullHeaderFile));
			}

			// Now use only unique files which are not in context
			HashSet < DCCtoC_Include > LibSet = new HashSet<DCCtoC_Include>(libs);      // function GetHashCode() is used internally here
			// Drops state-machine headers that a library already includes, so the same include is
			// not written twice across the two groups. Matching depends on DCCtoC_Include's Equals
			// and GetHashCode.
			headerFiles.RemoveAll(sm => LibSet.Contains(sm));       // function GetHashCode() is used internally here
			// List now contains only unique header files which are not in the libraries

			// C simple #includes
			sb.AppendLine("// C Library Header Files");

			// Library includes are written in the order GetAllC_Includes returns them.
			foreach (DCCtoC_Include libC in libs)
			{
				// IncludeLine gives the complete preprocessor line for each include.
				sb.AppendLine(libC.IncludeLine);
			}
			sb.AppendLine();

			// Only the headers left after the filtering above appear in this group.
			sb.AppendLine("// State Machine user defined header files");
			foreach (DCCtoC_Include sm in headerFiles)
			{
				// Each remaining header is written with its own IncludeLine.
				sb.AppendLine(sm.IncludeLine);
			}
			// A blank line separates the includes from the defines.
			sb.AppendLine();


			// Handle defines
			// ===================
			sb.AppendLine("// General definitions");
			// The define names come from DCCtoC_Defines and the values from the parameters. The
			// same names are later used as values in DrawControlData.
			sb.AppendLine($"#define {DCCtoC_Defines.NUM_OF_AXES}\t\t\t\t\t{p.NUM_OF_AXES}");
			// NUM_OF_SCHEMES also sizes the per-scheme arrays and function-pointer arrays declared
			// below.
			sb.AppendLine($"#define {DCCtoC_Defines.NUM_OF_SCHEMES}\t\t\t\t{p.NUM_OF_SCHEMES}");
			// Together with MAX_NUM_PARAM_PER_BLOCK, this sizes the second dimension of
			// gldDrawParams.
			sb.AppendLine($"#define {DCCtoC_Defines.MAX_NUM_BLOCKS_PER_SCHEME}\t{p.MAX_NUM_BLOCKS_PER_SCHEME}");
			// Multiplied with MAX_NUM_BLOCKS_PER_SCHEME in the gldDrawParams declaration.
			sb.AppendLine($"#define {DCCtoC_Defines.MAX_NUM_PARAM_PER_BLOCK}\t\t{p.MAX_NUM_PARAM_PER_BLOCK}");
			// Sizes gldDrawMemories, plus one.
			sb.AppendLine($"#define {DCCtoC_Defines.MAX_NUM_MEMORY_PER_SCHEME}\t{p.MAX_NUM_MEMORY_PER_SCHEME}");
			// Sizes gldDrawSignals, plus one.
			sb.AppendLine($"#define {DCCtoC_Defines.MAX_NUM_SIGNALS_PER_SCHEME}\t{p.MAX_NUM_SIGNALS_PER_SCHEME}");
			// A blank line separates the groups of defines.
			sb.AppendLine();
			// The two defines below are derived from the single SAMPLES_PER_SECOND value.
			sb.AppendLine("// Controller Sample Time and Frequency constants");
			// The sample time is the reciprocal of the rate, e.g. 1000 samples per second gives
			// 0.001. The per-sample time updates below add this value.
			sb.AppendLine($"#define {DCCtoC_Defines.SampleTime}\t\t\t\t\t{(1.0 / p.SAMPLES_PER_SECOND).ToString(CultureInfo.InvariantCulture)}");
			// F1 prints the rate with one decimal, e.g. 1000 becomes "1000.0".
			sb.AppendLine($"#define {DCCtoC_Defines.SampleFrequency}\t\t\t{p.SAMPLES_PER_SECOND.ToString("F1", CultureInfo.InvariantCulture)}");


			// Extra defines come from whatever the scheme processing placed in res.CustomDefines,
			// each with its double value.
			foreach (KeyValuePair<string, double> item in res.CustomDefines)
				sb.AppendLine($"#define {item.Key}\t\t\t\t{item.Value.ToString(CultureInfo.InvariantCulture)}");

			// A blank line ends the timing defines.
			sb.AppendLine();
			// The signal constants below are computed in C# and written as literals.
			sb.AppendLine("// Signals definitions constants");
			// Math.PI is written with the default double formatting of the running framework, in the
			// invariant culture so that every literal has a '.' decimal point.
			sb.AppendLine($"#define PI \t\t\t\t\t\t\t{Math.PI.ToString(CultureInfo.InvariantCulture)}");
			// TWOPI is computed here, not in C.
			sb.AppendLine($"#define TWOPI\t\t\t\t\t\t{(Math.PI * 2).ToString(CultureInfo.InvariantCulture)}");
			// The reciprocals are computed here, so generated code can multiply instead of divide.
			sb.AppendLine($"#define ONEDIV360\t\t\t\t\t{(1.0 / 360.0).ToString(CultureInfo.InvariantCulture)}");
			// Same approach: the value is pre-computed as a double.
			sb.AppendLine($"#define ONEDIV180\t\t\t\t\t{(1.0 / 180.0).ToString(CultureInfo.InvariantCulture)}");
			// Same approach for 100.
			sb.AppendLine($"#define ONEDIV100\t\t\t\t\t{(1.0 / 100.0).ToString(CultureInfo.InvariantCulture)}");
			// Same approach for the RAND max divisor.
			sb.AppendLine($"#define ONEDIVRANDMAX\t\t\t\t{(1.0 / 2147483647.0).ToString(CultureInfo.InvariantCulture)}");
			// A blank line comes before the scheme index defines.
			sb.AppendLine();
			// One index define per scheme, including unused ones. Generated code indexes
			// per-scheme arrays through these names.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"#define {DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}\t\t\t\t\t{scheme.SchemeIdx}");
			// A blank line follows the scheme index defines.
			sb.AppendLine();
			// The idle condition in each scheme's DrawControl function compares against this
			// value.
			sb.AppendLine($"#define {DCCtoC_Defines.DRAW_FORCE_IDLE}\t\t\t\t{p.DRAW_FORCE_IDLE}");
			// A blank line follows the force-idle define.
			sb.AppendLine();
			// The index below is where each scheme's Active/Idle flag lives in gldDrawSignals.
			sb.AppendLine("// Constants for DrawSignals (gldDrawSignals)");
			// The same index is written directly as a number in the generated code.
			sb.AppendLine($"#define {DCCtoC_Defines.DRAW_SIGNALS_INDEX_IS_ACTIVE}\t{p.DRAW_SIGNALS_INDEX_IS_ACTIVE}");
			// A blank line comes before the library globals.
			sb.AppendLine();


			// Library-declared globals come before the fixed globals.
			sb.AppendLine("// Global variables for DCC");
			// Each returned string is a complete declaration written as it is.
			List<string> globalVariablesDecl = p.Libraries.GetAllC_Globals();
			// Declarations are written in the order GetAllC_Globals returns them.
			foreach (string decl in globalVariablesDecl)
				sb.AppendLine(decl);
			// A blank line comes before the prototypes.
			sb.AppendLine();


			// Prototypes let DrawControlData and main name these functions before they are
			// defined.
			sb.AppendLine("// Functions prototypes");
			// One run-function prototype per scheme, in p.Schemes order.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"void {DCCtoC_Defines.DrawControlFunc(scheme.SchemeIdx)}(void);");
			// A blank line separates the run prototypes from the rest.
			sb.AppendLine();
			// Prototype for the init function written by AppendGapInitFuncs.
			sb.AppendLine("void DrawControlDownSamplingInit(void);");
			// Prototype for the counters function written by AppendGapInitFuncs.
			sb.AppendLine("void DrawControlDownSamplingCounters(void);");

			// One init-function prototype per scheme, matching the definitions in the scheme
			// sections.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"void {DCCtoC_Defines.InitDrawControlFunc(scheme.SchemeIdx)}(void);");
			// A blank line comes before the global variables.
			sb.AppendLine();

			// The parameter, memory and signal arrays are shared by all generated scheme code.
			sb.AppendLine("// Global variables");
			sb.AppendLine("// TODO: (use volatile for those who can be accessed by pointer by the main FW)");
			sb.AppendLine("// (+1 added as index 0 is not accessible over our communication, so main FW will not be able to access it)");
			// Second dimension is blocks × params per block + 1, e.g. 20 blocks × 8 params gives
			// 161 entries per row.
			sb.AppendLine("long double\tgldDrawParams[NUM_OF_AXES][MAX_NUM_BLOCKS_PER_SCHEME * MAX_NUM_PARAM_PER_BLOCK + 1];");
			// Memories get one spare entry per row.
			sb.AppendLine("long double\tgldDrawMemories[NUM_OF_AXES][MAX_NUM_MEMORY_PER_SCHEME + 1];");
			// Signals get one spare entry per row; DRAW_SIGNALS_INDEX_IS_ACTIVE indexes into this
			// array.
			sb.AppendLine("long double\tgldDrawSignals[NUM_OF_AXES][MAX_NUM_SIGNALS_PER_SCHEME + 1];");
			// A blank line comes before the counter globals.
			sb.AppendLine();

			// These globals are zeroed by DrawControlDownSamplingInit and advanced by the counters
			// function and the scheme run code.
			sb.AppendLine("// Global variables for samples counters and time");
			// Global sample counter, advanced once per sample when the result asks for it.
			sb.AppendLine("long double\tgldSampleCounter;");
			// Per-scheme counter, cleared in idle and advanced in run.
			sb.AppendLine("long double\tgldSampleCounterActive[NUM_OF_SCHEMES];");
			// Global time, advanced by _SampleTime once per sample when the result asks for it.
			sb.AppendLine("long double\tgldTime;");
			// Per-scheme time, cleared in idle and advanced in run.
			sb.AppendLine("long double\tgldTimeActive[NUM_OF_SCHEMES];");

			// A blank line comes before the down-sampling globals.
			sb.AppendLine();

			// Only non-trivial gap/offsets need a counter and a flag; the default gap needs
			// neither.
			List<DCCtoC_BlockGap> nonTrivialGaps = res.GapOffsetNonTrivial;			// cache
			// With no non-trivial gaps the whole group, including its title comment, is left out.
			if (nonTrivialGaps.Count > 0)
			{
				// The names declared here are the same ones the down-sampling functions and the
				// gap-guarded scheme code use.
				sb.AppendLine("// Global variables for down sampling handling");
				// Each counter is declared as long.
				foreach (var item in nonTrivialGaps)
					sb.AppendLine($"long\t{item.DownSamplingCounter};");
				// Each flag is declared as short.
				foreach (var item in nonTrivialGaps)
					sb.AppendLine($"short\t{item.DownSamplingFlag};");
				// A blank line ends the down-sampling globals.
				sb.AppendLine();
			}


			// The CCC array and the pointer array below always have the same length.
			sb.AppendLine("// Array of CCC and related pointers (to variables in the main FW)");
			sb.AppendLine("// The DCC compiler places the CCC values. The pointers will be filled by the main FW upon initialization of the Draw Control");
			sb.AppendLine("// The last five items will be used to transfer pointers to other fixed entities (DCS to DCC compiler: just places zeros at these CCC values)");
			// Length is the CCC count plus 5, with five zeros appended; e.g. values 12 and 40 give
			// "long glCCCValues[7] = { 12, 40, 0, 0, 0, 0, 0 };". The conditional comma avoids a
			// leading ", " when there are no values, giving "[5] = { 0, 0, 0, 0, 0 }". The doubled
			// braces are escaped literal braces.
			sb.AppendLine($"long\t{DCCtoC_Defines.glCCCValues}[{res.CCCValues.Count + 5}] = {{ {string.Join(", ", res.CCCValues)}{(res.CCCValues.Count > 0 ? ", " : "") }{string.Join(", ", Enumerable.Repeat(0, 5))} }};");

			// Every pointer entry starts as 0, with the same length as glCCCValues.
			sb.AppendLine($"void\t*{DCCtoC_Defines.gvpArray}[{res.CCCValues.Count + 5}] = {{ {string.Join(", ", Enumerable.Repeat(0, res.CCCValues.Count + 5))} }};");
			// A blank line follows the pointer array.
			sb.AppendLine();

			// Library information is kept as a linked list of constant structs.
			sb.AppendLine("// DrawControl Code source libraries information structure (for internal use)");
			// Each node points to the next one through next; the last holds NULL.
			sb.AppendLine("struct LIBRARY_STRUCT{");
			// The next pointer chains the library nodes.
			sb.AppendLine("\tconst struct\tLIBRARY_STRUCT *next;");
			// Each string field is sized to match the AssertLen limit used when it is filled.
			sb.AppendLine("\tchar\t\t*gcLibraryName[50];");
			// Filled with the library's format version, limited to 15.
			sb.AppendLine("\tchar\t\t*gcLibraryFormatVersion[15];");
			// Filled with the library's version, limited to 15.
			sb.AppendLine("\tchar\t\t*gcLibraryVersion[15];");
			// Ends the struct declaration.
			sb.AppendLine("};");
			// A blank line follows the struct declaration.
			sb.AppendLine();

			// The data struct is declared after LIBRARY_STRUCT because one of its fields points to
			// that type.
			DeclareDataStruct(sb);

			// Built-in libraries come first, so Library1 is the first built-in library when one
			// exists.
			List<LibraryData> libraries = new List<LibraryData>();
			// Built-in libraries are added first.
			libraries.AddRange(p.Libraries.BuiltInLibraries);
			// User-defined libraries follow the built-in ones.
			libraries.AddRange(p.Libraries.UserDefinedLibraries);

			// The library nodes must be defined before DrawControlData, whose initializer takes
			// &Library1.
			sb.AppendLine("// DrawControl Code source libraries information");
			// Writes the library nodes in reverse order so each next pointer refers to an already
			// defined node.
			AppendLibsInfoC(libraries, sb);

			// The instance comes last, because it refers to the functions, arrays and library
			// nodes declared above.
			FillDataStruct(p, res, sb);
		}


		/// <summary>
		/// Declares the data structure
		/// </summary>
		private static void DeclareDataStruct(C_Hash sb)
		{
			// Field order here must match the positional initializer written by FillDataStruct one
			// for one; adding or moving a field needs the same change in both.
			sb.AppendLine("// DrawControl information structure (to be remotely read by the main FW upon initialization)");
			// Opens the declaration of the data structure.
			sb.AppendLine("struct DRAW_CONTROL_DATA{");
			// The first and last fields are filled with fixed constants.
			sb.AppendLine("\tlong long\tllValidityNumberStart;");
			// Filled from p.VersionOfStruct.
			sb.AppendLine("\tlong\t\tlVersionOfStruct;");
			// Filled from p.VersionOfDCCBuilder.
			sb.AppendLine("\tlong\t\tlVersionOfDCCBuilder;");
			// Filled with the NUM_OF_SCHEMES define name.
			sb.AppendLine("\tlong\t\tlNumberOfSchemes;");
			// Filled with the NUM_OF_AXES define name.
			sb.AppendLine("\tlong\t\tlNumberOfAxes;");
			// Filled with the MAX_NUM_BLOCKS_PER_SCHEME define name.
			sb.AppendLine("\tlong\t\tlNumBlocksPerScheme;");
			// Filled with the MAX_NUM_PARAM_PER_BLOCK define name.
			sb.AppendLine("\tlong\t\tlNumParamPerBlock;");
			// Filled with the MAX_NUM_MEMORY_PER_SCHEME define name.
			sb.AppendLine("\tlong\t\tlNumMemoryPerScheme;");
			// Filled with the MAX_NUM_SIGNALS_PER_SCHEME define name.
			sb.AppendLine("\tlong\t\tlNumSignalsPerScheme;");
			// Holds the per-scheme run functions, in p.Schemes order.
			sb.AppendLine("\tvoid\t\t(*fpDrawControl[NUM_OF_SCHEMES])(void);");
			// Holds the per-scheme init functions, in the same order.
			sb.AppendLine("\tvoid\t\t(*fpInitDrawControl[NUM_OF_SCHEMES])(void);");
			// Holds 0 for an empty scheme and 1 otherwise.
			sb.AppendLine("\tlong\t\tlIsDrawControlExist[NUM_OF_SCHEMES];");
			// Holds each scheme's UsageMode as an integer.
			sb.AppendLine("\tlong\t\tlDrawModeFromScheme[NUM_OF_SCHEMES];");
			// Points to the down-sampling init function.
			sb.AppendLine("\tvoid\t\t(*fpDrawControlDownSamplingInit)(void);");
			// Points to the down-sampling counters function.
			sb.AppendLine("\tvoid\t\t(*fpDrawControlDownSamplingCounters)(void);");
			// Points to the first element of gldDrawParams.
			sb.AppendLine("\tlong double\t\t*gldpDrawParams;");
			// Points to the first element of gldDrawMemories.
			sb.AppendLine("\tlong double\t\t*gldpDrawMemories;");
			// Points to the first element of gldDrawSignals.
			sb.AppendLine("\tlong double\t\t*gldpDrawSignals;");
			// Points to the CCC values array.
			sb.AppendLine("\tlong\t\t*glCCCValues;");
			// Holds the same length as glCCCValues, i.e. CCC count + 5.
			sb.AppendLine("\tlong\t\tlCCCValuesLength;");
			// Points to the pointer array.
			sb.AppendLine("\tvoid\t\t**gvpArray;");
			// Each text field's size matches the AssertLen limit in FillDataStruct.
			sb.AppendLine("\tchar\t\t*gcCreatedOn[40];");
			// Sized for the PC suite version, limited to 80.
			sb.AppendLine("\tchar\t\t*gcPCSuiteVersion[80];");
			// Head of the library linked list.
			sb.AppendLine("\tconst struct\tLIBRARY_STRUCT *Library1;");
			// Holds the controller name, limited to 30.
			sb.AppendLine("\tchar\t\t*gcProduct[30];");
			// Holds the firmware version, limited to 80.
			sb.AppendLine("\tchar\t\t*gcFWVersion[80];");
			// Holds the file name, limited to 50.
			sb.AppendLine("\tchar\t\t*gcDCSFileName[50];");
			// Holds the builder version, limited to 20.
			sb.AppendLine("\tchar\t\t*gcDCCCompilerVersion[20];");
			// Written as a placeholder in FillDataStruct and replaced after the whole text is
			// built.
			sb.AppendLine("\tlong long\tgllCRC;");
			// Also written as a placeholder in FillDataStruct.
			sb.AppendLine("\tlong long\tgllParamsCRC;");
			// Holds a fixed information string, limited to 256.
			sb.AppendLine("\tchar\t\t*gcInformation[256];");
			// Filled with a fixed end constant.
			sb.AppendLine("\tlong long\tllValidityNumberEnd;");
			
			// Ends the struct declaration.
			sb.AppendLine("};");
			// A blank line follows the struct declaration.
			sb.AppendLine();
		}

		/// <summary>
		/// Fills the data structure
		/// </summary>
		private static void FillDataStruct(DCCtoC_Params p, DCCtoC_Result res, C_Hash sb)
		{

			// Each entry is one line ending in ",\", so the whole initializer is joined by line
			// continuations.
			sb.AppendLine("// The Data structure information");
			// Defines the constant DrawControlData instance.
			sb.AppendLine("const struct DRAW_CONTROL_DATA DrawControlData = \\");
			// Opens the initializer braces.
			sb.AppendLine("{\\");

			// Normal lines can be separated to be able to correct CRC calc (by @?)
			AppendSL(sb, "0x1234567887654321");  // start validity
			// Values are positional; their order follows DeclareDataStruct field by field.
			AppendSL(sb, p.VersionOfStruct.ToString());
			// The builder version as a number.
			AppendSL(sb, p.VersionOfDCCBuilder.ToString());
			// Writing the define names rather than numbers keeps these fields equal to the #define
			// values above.
			AppendSL(sb, DCCtoC_Defines.NUM_OF_SCHEMES);
			// The NUM_OF_AXES define name.
			AppendSL(sb, DCCtoC_Defines.NUM_OF_AXES);
			// The blocks-per-scheme define name.
			AppendSL(sb, DCCtoC_Defines.MAX_NUM_BLOCKS_PER_SCHEME);
			// The params-per-block define name.
			AppendSL(sb, DCCtoC_Defines.MAX_NUM_PARAM_PER_BLOCK);
			// The memory-per-scheme define name.
			AppendSL(sb, DCCtoC_Defines.MAX_NUM_MEMORY_PER_SCHEME);
			// The signals-per-scheme define name.
			AppendSL(sb, DCCtoC_Defines.MAX_NUM_SIGNALS_PER_SCHEME);
			// Brace lists fill the per-scheme arrays, e.g. two schemes give "{f0, f1}" with the
			// names DrawControlFunc returns.
			AppendSL(sb, "{" + string.Join(", ", p.Schemes.Select(d => DCCtoC_Defines.DrawControlFunc(d.SchemeIdx))) + "}");
			// The per-scheme init functions, in the same scheme order.
			AppendSL(sb, "{" + string.Join(", ", p.Schemes.Select(d => DCCtoC_Defines.InitDrawControlFunc(d.SchemeIdx))) + "}");
			// IsEmpty yields 0, otherwise 1, in the same scheme order as the function arrays.
			AppendSL(sb, "{" + string.Join(", ", p.Schemes.Select(d => d.IsEmpty ? "0" : "1")) + "}");
			// The usage-mode enum is written as its integer value.
			AppendSL(sb, "{" + string.Join(", ", p.Schemes.Select(d => ((int)d.UsageMode).ToString())) + "}");
			// The down-sampling init function name.
			AppendSL(sb, "DrawControlDownSamplingInit");
			// The down-sampling counters function name.
			AppendSL(sb, "DrawControlDownSamplingCounters");
			// Pointers to element [0][0] expose each 2-D array as flat memory.
			AppendSL(sb, "&gldDrawParams[0][0]");
			// Same for the memories array.
			AppendSL(sb, "&gldDrawMemories[0][0]");
			// Same for the signals array.
			AppendSL(sb, "&gldDrawSignals[0][0]");
			// The CCC values array name.
			AppendSL(sb, DCCtoC_Defines.glCCCValues);
			// Must equal the length used for glCCCValues in AppendDefines.
			AppendSL(sb, (res.CCCValues.Count + 5).ToString());
			// The pointer array name.
			AppendSL(sb, DCCtoC_Defines.gvpArray);
			// Entries passed false here (creation time, suite version, firmware version, the two
			// CRC placeholders) are the same values the header writes with AppendLineNoHash.
			AppendSL(sb, AssertLen(GeneralServices.CommonStrings.ToDisplayDT(p.CreationTime), 40), false);
			// The suite version with the length limit of 80.
			AppendSL(sb, AssertLen(DCCtoC_Params.PCSuiteVersion, 80), false);
			// Points at the first library node written by AppendLibsInfoC.
			AppendSL(sb, "&Library1");
			// AssertLen throws if the controller name is longer than its 30-character field.
			AppendSL(sb, AssertLen(p.Controller, 30));
			// The firmware version, length-checked and written without the hash.
			AppendSL(sb, AssertLen(p.FwVer, 80), false);
			// The DCS file name, limited to 50.
			AppendSL(sb, AssertLen(p.DCSFileName, 50));
			// The builder version, limited to 20.
			AppendSL(sb, AssertLen(p.VersionOfDCCBuilder.ToString(), 20));
			// Replace_gllCRC, called from Convert after all text is built, acts on this
			// placeholder.
			AppendSL(sb, "0xREPLACE_gllCRC", false);
			// The parameters CRC placeholder, also written without the hash.
			AppendSL(sb, "0xREPLACE_gllParamsCRC", false);
			// A fixed information string, checked against its 256 limit like the other text
			// fields.
			AppendSL(sb, AssertLen("Riddle me this, Riddle me that: Who's afraid of the big bad BAT?", 256));
			// Ends the positional initializer with the end constant.
			AppendSL(sb, "0x55AA55AA12821282");  // end validity

			// Closes the initializer.
			sb.AppendLine("};");
		}

		/// <summary>
		/// Writes one initializer entry with a tab, a trailing comma and a line-continuation
		/// backslash. appendHash chooses AppendLine (true, the default) or AppendLineNoHash.
		/// </summary>
		private static void AppendSL(C_Hash sb, string line, bool appendHash = true)
		{
			// The default path sends the entry through AppendLine.
			if (appendHash)
				sb.AppendLine("\t" + line + ",\\");
			else
				sb.AppendLineNoHash("\t" + line + ",\\");
		}

		/// <summary>
		/// Handles down samples
		/// </summary>
		private static void AppendGapInitFuncs(DCCtoC_Params p, DCCtoC_Result res, C_Hash sb)
		{
			// Down sampling init function handling
			sb.AppendLine($"// Draw Control down sampling counters initialization function. This function is called by the main FW after reset or after downloading a new draw control file.");
			// Resets all down-sampling state. The firmware calls it after reset or after a new
			// download, as the comment written above says.
			sb.AppendLine("void DrawControlDownSamplingInit(void)");
			// Opens the init function body.
			sb.AppendLine("{");
			// All flags are cleared before any counter is set.
			sb.AppendLine($"\t// Assume we will not hit the down sampling this time");

			// Both generated functions walk this same list in the same order, so each counter and
			// flag pair matches.
			List<DCCtoC_BlockGap> nonTrivialGaps = res.GapOffsetNonTrivial;         // cache
			// Every non-trivial flag starts at 0.
			foreach (DCCtoC_BlockGap item in nonTrivialGaps)
				sb.AppendLine($"\t{item.DownSamplingFlag} = 0;");
			// A blank line separates flags from counters.
			sb.AppendLine();

			// The -1 start pairs with the increment in DrawControlDownSamplingCounters.
			sb.AppendLine($"\t// Set to '-1' so it's incremented to '0' at the first sample of Draw Control execution");
			// Every non-trivial counter starts at -1.
			foreach (DCCtoC_BlockGap item in nonTrivialGaps)
				sb.AppendLine($"\t{item.DownSamplingCounter} = -1;");
			// A blank line comes before the timer resets.
			sb.AppendLine();

			// Init timers and counters
			sb.AppendLine("\t// Ensure counters and timers are all at 0 upon init");
			// Zeroed unconditionally, even when NeedSampleCounter is false and the counter is
			// never advanced.
			sb.AppendLine("\tgldSampleCounter = 0.0;");
			// Per-scheme counters are zeroed for every scheme, including unused ones.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"\tgldSampleCounterActive[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}] = 0.0;");
			// Global time starts at zero.
			sb.AppendLine("\tgldTime = 0.0;");
			// Per-scheme time is zeroed for every scheme.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"\tgldTimeActive[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}] = 0.0;");

			// Uses the C_Hash overload of CloseFunction.
			CloseFunction(sb, false);


			// Down sampling counter function handling
			sb.AppendLine($"// Draw Control down sampling counters function. This function is called by the main FW at the beginning of each sample.");
			// Runs at the start of every sample. It advances each gap counter and raises its flag
			// for exactly one sample per period, because every flag is cleared first.
			sb.AppendLine("void DrawControlDownSamplingCounters(void)");
			// Opens the counters function body.
			sb.AppendLine("{");
			// Every flag is cleared first, so a flag is 1 only in a sample whose counter matched.
			sb.AppendLine($"\t// Assume we will not hit the down sampling this time");
			// Clears each flag at the start of the sample.
			foreach (DCCtoC_BlockGap item in nonTrivialGaps)
				sb.AppendLine($"\t{item.DownSamplingFlag} = 0;");

			// Trace for gap 4, offset 1: the counter goes -1→0 on the first sample, 1 on the
			// second (flag hit), then 2, 3, and 4 wraps to 0, so hits fall on samples 2, 6, 10 and
			// so on. An offset equal to or above the gap never matches, since the counter wraps
			// before reaching it.
			foreach (DCCtoC_BlockGap item in nonTrivialGaps)
			{
				// A blank line separates each gap's handling.
				sb.AppendLine();
				// The comment shows the gap and offset this block handles.
				sb.AppendLine($"\t// Handle down sampling of gap {item.Gap} and offset {item.Offset}");
				// The counter is advanced before the wrap test.
				sb.AppendLine($"\t{item.DownSamplingCounter}++;");
				// Wraps the counter back to 0 once it reaches the gap.
				sb.AppendLine($"\tif ({item.DownSamplingCounter} >= {item.Gap})");
				sb.AppendLine($"\t\t{item.DownSamplingCounter} = 0;");
				// Compares the wrapped counter against the offset.
				sb.AppendLine($"\tif ({item.DownSamplingCounter} == {item.Offset})");
				// Sets the flag for this sample only.
				sb.AppendLine($"\t\t{item.DownSamplingFlag} = 1;\t// Hit !");
			}

			// Global counters are advanced only when some block needs them.
			if (res.NeedSampleCounter)
			{
				// Comment line in the generated code.
				sb.AppendLine($"\t// Update global sample counter");
				// Adds one sample per call.
				sb.AppendLine("\tgldSampleCounter = gldSampleCounter + 1.0;");
			}

			// Global time is advanced only when needed.
			if (res.NeedTime)
			{
				// Comment line in the generated code.
				sb.AppendLine($"\t// Update global time");
				// Time grows by _SampleTime each sample.
				sb.AppendLine("\tgldTime = gldTime + _SampleTime;");
			}

			// Closes the counters function.
			CloseFunction(sb, false);
		}

		/// <summary>
		/// Writes the library linked list as constant C structs named Library1…LibraryN.
		/// </summary>
		private static void AppendLibsInfoC(List<LibraryData> libraries, C_Hash sb)
		{
			// Runs backwards so each node is defined before the node that points to it: with 3
			// libraries the output is Library3 (next NULL), then Library2 (next &Library3), then
			// Library1 (next &Library2).
			for (int i = libraries.Count - 1; i >= 0; i--)
			{
				// Index i becomes Library{i+1} and its next is Library{i+2}; only the last list
				// entry gets NULL.
				string next = i == libraries.Count - 1 ? "NULL" : $"&{DCCtoC_Defines.Library}{i + 2}";
				// Data for the node being written.
				LibraryData libData = libraries[i];
				// Opens the constant struct definition for this node.
				sb.AppendLine($"const struct {DCCtoC_Defines.LIBRARY_STRUCT} {DCCtoC_Defines.Library}{i + 1} = \\");
				// Opens the initializer.
				sb.AppendLine("{\\");
				// The next pointer comes first, matching the struct field order.
				sb.AppendLine("\t" + next + ",\\");
				// Each string is length-checked against its char array size in LIBRARY_STRUCT.
				sb.AppendLine("\t" + AssertLen(libData.LibraryHeader.FileName, 50) + ",\\");
				// The format version is limited to 15.
				sb.AppendLine("\t" + AssertLen(libData.LibraryHeader.FormatVersion, 15) + ",\\");
				// The version is limited to 15.
				sb.AppendLine("\t" + AssertLen(libData.LibraryHeader.Version, 15) + ",\\");
				// Ends this node.
				sb.AppendLine("};");
			}
			// With no libraries, only this blank line is written.
			sb.AppendLine();
		}

		/// <summary>
		/// Writes a main that calls every scheme's run function and then every init function. It
		/// exists only so the file can be built as a stand-alone project.
		/// </summary>
		private static void AppendMain(DCCtoC_Params p, C_Hash sb)
		{
			// The "#if 1" switch is the one place where main can be turned off in the generated
			// text.
			sb.AppendLine("#if 1\t// We do not want main() when we use this DrawControl() inside existing main FW project");
			// Comment line in the generated code.
			sb.AppendLine("// Dummy main() to enable building as a project and BIN file creation");
			// Signature of the dummy main.
			sb.AppendLine("int main(void)");
			// Opens main's body.
			sb.AppendLine("{");
			// Run functions are called first, in scheme order.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"\t{DCCtoC_Defines.DrawControlFunc(scheme.SchemeIdx)}();");
			// A blank line separates the two groups of calls.
			sb.AppendLine();
			// Init functions are called after the run functions.
			foreach (DCCtoC_Scheme scheme in p.Schemes)
				sb.AppendLine($"\t{DCCtoC_Defines.InitDrawControlFunc(scheme.SchemeIdx)}();");

			// main always returns 1.
			sb.AppendLine("\treturn 1;");
			// Closes main.
			sb.AppendLine("}");
			// Closes the "#if 1" block.
			sb.AppendLine("#endif");

		}

		/// <summary>
		/// Builds one scheme's C section: user globals and functions, the init function and the
		/// DrawControl function. Order matters: the block pre-pass and the code generation must run
		/// before the functions that read res.CodeGens.
		/// </summary>
		private static StringBuilder ProcessScheme(DCCtoC_Params p, DCCtoC_Result res, DCCtoC_Scheme scheme)
		{
			// Each scheme gets its own builder, which Convert later appends to the C_Hash.
			StringBuilder cFile = new StringBuilder();

			// Unused schemes get only stub functions and skip all block processing.
			if (!scheme.Use)       // empty Scheme
			{
				// Writes the two stub functions.
				HandleEmptyScheme(scheme, cFile);
				// Returns the stubs; no out-params placeholder was written, so no replacement is
				// needed.
				return cFile;
			}

			// The scheme index keys every per-scheme lookup below.
			int schemeIdx = scheme.SchemeIdx;


			// Handle global parameters memory spaces
			//--------------------------------------------

			// Pre pass on all blocks: Gather data needed, not produce code yet.
			// Needed as the draw parameter for each block has a Draw parameter index
			// which is allocated and must be updated for each block
			foreach (DCCtoC_Block block in scheme.SortedBlocks)
				block.AddDrawParams(schemeIdx, res);


			// Prepare multiple lists of blocks for each down sampling gap
			// -------------

			List<List<DCCtoC_Block>> gapGroups = DCStoDCC.SeparateBlocksToGapGroups(scheme.SortedBlocks);


			// Generate all code according to the type (Idle, Run, State update)
			// --------------
			DCCtoC_Code code = new DCCtoC_Code
			{
				IdleCodeNoGap = GenerateIdleBlocksCodeAndMemAllocs(scheme, p, res),
				IdleCodeWithGap = GenerateCodeByGapGroups(DCCtoC_Block.CodeTypes.Idle, false, scheme, gapGroups, p, res),
				RunCode = GenerateCodeByGapGroups(DCCtoC_Block.CodeTypes.Run, true, scheme, gapGroups, p, res),
				StateUpdateCode = GenerateCodeByGapGroups(DCCtoC_Block.CodeTypes.StateUpdate, true, scheme, gapGroups, p, res)
			};
			// Stored before GenerateIdleCode and GenerateRunAndStateUpdateCode are called, since
			// both read res.CodeGens[schemeIdx].
			res.CodeGens[schemeIdx] = code;

			// State machines variables/functions name mapping
			// --------------
			SM_SchemeNameMappingContainer mapping = p.StateMachinesData.StateMachineNameMapping[schemeIdx];


			// Append globals from the user
			// --------------

			cFile.AppendLine("// Global variables for scheme " + scheme.SchemeStr);
			// User globals are written with state-machine names swapped for their external names
			// from the mapping.
			string globalsCode = DCCtoC_Block.ReplaceSM_Globals(p.StateMachinesData.GlobalsCode[schemeIdx], mapping.GlobalsNameToExtName);

			// Previous-value declarations for state variables are written as they are.
			string stateVarPrevDeclCode = p.StateMachinesData.StateVarsPrevDeclCode[schemeIdx];
			// The mapped globals are written first.
			cFile.Append(globalsCode);
			// Comment line for the declarations that follow.
			cFile.AppendLine("// State Variable previous value parameters declaration:");
			// The previous-value declarations follow the globals.
			cFile.Append(stateVarPrevDeclCode);


			// Append user functions
			// --------------
			cFile.AppendLine("// User defined functions");

			// Function names in the user code are mapped to external names the same way the
			// globals were.
			string functionsCode = DCCtoC_Block.ReplaceSM_FunctionNames(p.StateMachinesData.FunctionsCode[schemeIdx], mapping.FunctionNameToExtName);

			// The mapped user functions come before the init and run functions.
			cFile.Append(functionsCode);


			// Append Initialization function with the code produced by the blocks
			// -----------
			OpenFunction(cFile, "Draw Control initialization function for Scheme " + scheme.SchemeStr,
				DCCtoC_Defines.InitDrawControlFunc(scheme.SchemeIdx), true);

			// Append the StateVariable initializations
			cFile.Append(GenerateStateMachinesStateVarsInitCode(scheme, p, res, 1));

			// This will be the code the will be executed as part of the DrawControl starting routine
			cFile.Append(GenerateIdleCode(scheme, p, res, false));

			// The init function is the idle code without down-sampling conditions, preceded by the
			// state-variable initializations.
			CloseFunction(cFile, false);


			// Append DrawControl function
			// ------
			OpenFunction(cFile, "Draw Control function for Scheme " + scheme.SchemeStr, DCCtoC_Defines.DrawControlFunc(scheme.SchemeIdx));
			// Idle or Run?
			cFile.AppendLine("\t// Idle or Run?");
			// The condition is built with _CCC and _PointerOfCCC pseudo-calls as text, then the
			// two Replace calls turn them into real C.
			cFile.AppendLine("\t// Use Idle if forced by DrawIdle == 1, or based on the user selected parameter");

			// Idle is chosen when the scheme's idle/run parameter equals its idle value, or when
			// its "DrawIdle" entry equals DRAW_FORCE_IDLE.
			string idleCondition =
							$"if ((*({DCCtoC_Defines.PointerOfCCC}({DCCtoC_Defines.CCC}(\"{scheme.IdleRunParam}\"))) == {scheme.IdleRunParamIdleValue}) || " +
							$"(*(_PointerOfCCC(_CCC(\"{scheme.SchemeStr}DrawIdle\"))) == DRAW_FORCE_IDLE))";
			// The inner _CCC calls are replaced first, then the _PointerOfCCC calls that wrap
			// them.
			idleCondition = DCCtoC_Block.Replace_CCC(idleCondition, p);
			// This replacement also receives res.
			idleCondition = DCCtoC_Block.Replace_PointerOfCCC(idleCondition, p, res);

			// The condition is indented one level inside the function.
			cFile.AppendLine("\t" + idleCondition);
			// Opens the idle branch.
			cFile.AppendLine("\t{");
			// Comment line in the generated code.
			cFile.AppendLine("\t\t// *** Idle mode code ***");
			// A blank line follows it.
			cFile.AppendLine();

			// We check here if we were Active before, and if so, we need to clear the signals and invalidate everything
			cFile.AppendLine("\t\t// if we were active before, we need to perform the Idle code without any down sampling");
			// Comment line in the generated code.
			cFile.AppendLine("\t\t// to ensure all variables are affected by the Idle mode at once.");
			// Comment line in the generated code.
			cFile.AppendLine("\t\t// For this, we use the init function above, which is the same as this Idle code, but without down sampling conditions.");
			// Trace: after a run sample the Active signal is 1.0, so the first idle sample calls
			// the init function, which writes 0.0 to it and runs all idle code without gaps. Later
			// idle samples skip this branch and run the gap-guarded idle code.
			cFile.AppendLine($"\t\tif ({DCCtoC_Defines.gldDrawSignals}[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}][{p.DRAW_SIGNALS_INDEX_IS_ACTIVE}] == 1.0)");
			// Opens the transition branch.
			cFile.AppendLine("\t\t{");
			// Calls the init function to run all idle code at once.
			cFile.AppendLine("\t\t\t" + DCCtoC_Defines.InitDrawControlFunc(scheme.SchemeIdx) + "();");
			// Returns so the gap-guarded idle code does not also run in that sample.
			cFile.AppendLine("\t\t\treturn;");
			// Closes the transition branch.
			cFile.AppendLine("\t\t}");
			// A blank line follows the transition branch.
			cFile.AppendLine();

			// Idle code with down-sampling guards, indented two levels inside the if branch.
			cFile.Append(GenerateIdleCode(scheme, p, res, true));

			// Closes the idle branch.
			cFile.AppendLine("\t}");
			// The else branch is run mode.
			cFile.AppendLine("\telse // Run mode");
			// Opens the run branch.
			cFile.AppendLine("\t{");
			// The run branch sets Active, advances the per-scheme counters, then runs all run
			// steps followed by all state updates.
			cFile.Append(GenerateRunAndStateUpdateCode(scheme, p, res));
			// Closes the run branch.
			cFile.AppendLine("\t}");
			// Closes the DrawControl function.
			CloseFunction(cFile, false);


			// For pointers declarations by the download function: Declare out variables
			string outAllocsCode = res.OutAllocs.ContainsKey(scheme.SchemeIdx) ? "long double\t" + string.Join(", ", res.OutAllocs[scheme.SchemeIdx]) + ";" : "";
			// Only the init function's OpenFunction wrote the placeholder. With no out allocations
			// it becomes empty; otherwise, e.g. names a and b give "long double\ta, b;".
			cFile.Replace("###_REPLACE_OUT_PARAMS", outAllocsCode);
			// The finished section for this scheme.
			return cFile;
		}

		/// <summary>
		/// Returns idle code for one scheme. handleGapAndOffset true gives the gap-guarded version
		/// for the DrawControl idle branch; false gives the unguarded version for the init
		/// function.
		/// </summary>
		private static StringBuilder GenerateIdleCode(DCCtoC_Scheme scheme, DCCtoC_Params p, DCCtoC_Result res, bool handleGapAndOffset)
		{
			StringBuilder sb = new StringBuilder();

			// Two tabs inside the if branch of DrawControl, one inside the init function body.
			int nTabs = handleGapAndOffset ? 2 : 1;
			// The indent string for every line this method writes.
			string tabs = new string('\t', nTabs);

			// The per-scheme counters are cleared only for schemes that use them.
			if (res.NeedSampleCounterActive.Contains(scheme.SchemeIdx))
			{
				// Comment line in the generated code.
				sb.AppendLine(tabs + "// Clear per-scheme active mode sample counter");
				// Zeroes the per-scheme sample counter.
				sb.AppendLine(tabs + $"gldSampleCounterActive[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}] = 0.0;");
				// A blank line follows it.
				sb.AppendLine();
			}

			// Same rule for the per-scheme time.
			if (res.NeedTimeActive.Contains(scheme.SchemeIdx))
			{
				// Comment line in the generated code.
				sb.AppendLine(tabs + "// Clear per-scheme active mode time");
				// Zeroes the per-scheme time.
				sb.AppendLine(tabs + $"gldTimeActive[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}] = 0.0;");
				// A blank line follows it.
				sb.AppendLine();
			}



			// Writing 0.0 here is what stops the DrawControl idle branch from calling init again
			// in the next sample.
			AppendSignalActiveIdle(scheme, p, "0.0", nTabs, sb);

			// Reads the code that ProcessScheme stored before calling this method.
			DCCtoC_Code code = res.CodeGens[scheme.SchemeIdx];
			// IdleCodeNoGap was generated with one tab and IdleCodeWithGap with two, matching
			// nTabs.
			sb.Append(handleGapAndOffset ? code.IdleCodeWithGap : code.IdleCodeNoGap);

			// The idle code for this scheme.
			return sb;
		}

		/// <summary>
		/// Writes the state-variable initialization lines for one scheme, each indented by nTabs.
		/// </summary>
		private static StringBuilder GenerateStateMachinesStateVarsInitCode(DCCtoC_Scheme scheme, DCCtoC_Params p, DCCtoC_Result res, int nTabs)
		{
			// Builder for the initialization lines.
			StringBuilder sb = new StringBuilder();


			// The indent string for each line.
			string tabs = new string('\t', nTabs);

			// Lines come from the state-machine data, indexed by scheme.
			List<string> stateVarsInit = p.StateMachinesData.StateVariablesInitCode[scheme.SchemeIdx];
			// With no lines, an empty builder is returned, with no title comment or blank line.
			if (stateVarsInit.Count == 0)
				return sb;

			// Title comment for the initialization lines.
			sb.AppendLine(tabs + "// StateVariables initialization:");
			// Each line is written as it is, only indented.
			foreach (string stateVarInit in stateVarsInit)
				sb.AppendLine(tabs + stateVarInit);
			// A blank line ends the initialization lines.
			sb.AppendLine();

			// The indented initialization lines.
			return sb;
		}

		/// <summary>
		/// Builds the run-mode body: Active signal, per-scheme counters, all RunStep code, then all
		/// UpdateState code.
		/// </summary>
		private static StringBuilder GenerateRunAndStateUpdateCode(DCCtoC_Scheme scheme, DCCtoC_Params p, DCCtoC_Result res)
		{
			// Builder for the run-mode body.
			StringBuilder sb = new StringBuilder();



			// Comment line in the generated code.
			sb.AppendLine("\t\t// *** Run mode code: RunStep functions ***");
			// A blank line follows it.
			sb.AppendLine();


			// DrawActive = 1.0 in the per-scheme signal block
			AppendSignalActiveIdle(scheme, p, "1.0", 2, sb);


			// Per-scheme counters advance only while the scheme is in run mode; GenerateIdleCode
			// resets them in idle.
			if (res.NeedSampleCounterActive.Contains(scheme.SchemeIdx))
			{
				// Comment line in the generated code.
				sb.AppendLine("\t\t// Update per-scheme active mode sample counter");
				// The same array element is read and written.
				string sampleCounterParam = $"gldSampleCounterActive[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}]";
				// Adds one per run sample.
				sb.AppendLine($"\t\t{sampleCounterParam} = {sampleCounterParam} + 1.0;");
				// A blank line follows it.
				sb.AppendLine();
			}

			// Same rule for the per-scheme time.
			if (res.NeedTimeActive.Contains(scheme.SchemeIdx))
			{
				// Comment line in the generated code.
				sb.AppendLine("\t\t// Update per-scheme active mode time");
				// The same array element is read and written.
				string timeParam = $"gldTimeActive[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}]";
				// Adds _SampleTime per run sample.
				sb.AppendLine($"\t\t{timeParam} = {timeParam} + _SampleTime;");
				// A blank line follows it.
				sb.AppendLine();
			}

			// Reads the stored code; ProcessScheme must have set it first.
			DCCtoC_Code code = res.CodeGens[scheme.SchemeIdx];
			// Every block's run step is written before any state update.
			sb.Append(code.RunCode);


			// A blank line separates run steps from state updates.
			sb.AppendLine();
			// Comment line in the generated code.
			sb.AppendLine("\t\t// *** Run mode code: UpdateState functions ***");
			// A blank line follows it.
			sb.AppendLine();
			// State updates come after all run steps.
			sb.Append(code.StateUpdateCode);

			// The run-mode body.
			return sb;
		}


		/// <summary>
		/// Emits code of one type group by group. A group whose first block has a gap/offset is
		/// wrapped in an if on that gap's flag, so its blocks run only in sampled periods.
		/// handleMemAlloc is passed on to each block's AppendCode.
		/// </summary>
		private static StringBuilder GenerateCodeByGapGroups(DCCtoC_Block.CodeTypes type, bool handleMemAlloc, DCCtoC_Scheme scheme, List<List<DCCtoC_Block>> groups, DCCtoC_Params p, DCCtoC_Result res)
		{
			// Two tabs match the if/else branches of DrawControl.
			int nTabs = 2;
			// The indent string for the group wrappers.
			string tabs = new string('\t', nTabs);
			// Builder for the grouped code.
			StringBuilder sb = new StringBuilder();

			// Append code with gap/offset by the price of additional code/line to optimize execution time
			foreach (List<DCCtoC_Block> group in groups)
			{
				// All returns true for an empty group too, so the group[0] below is reached only
				// for non-empty groups.
				if (group.All(b => b.NoCode(type)))      // no code in the group - skip
					continue;

				// The first block stands for the whole group's gap/offset.
				bool gapDownSamplingNeeded = group[0].HasGapOffset;
				// Only groups with a gap/offset get a guard.
				if (gapDownSamplingNeeded)
				{
					// Finds the flag registered for this gap in Convert.
					DCCtoC_BlockGap gapOffset = res.GetGapOffset(group[0]);
					// A blank line comes before the guard.
					sb.AppendLine();
					// The guard tests the flag set by DrawControlDownSamplingCounters.
					sb.AppendLine(tabs + "if (" + gapOffset.DownSamplingFlag + ")");
					// Opens the guard.
					sb.AppendLine(tabs + "{");
				}

				// Blocks are emitted in group order.
				for (int i = 0; i < group.Count; i++)
				{
					// The block being written.
					DCCtoC_Block block = group[i];
					// Blocks inside a guard get one more tab.
					int moreTabs = nTabs + (gapDownSamplingNeeded ? 1 : 0);

					// AppendCode reports whether it wrote anything; blocks with no code of this
					// type write nothing.
					bool appendedSomething = block.AppendCode(type, handleMemAlloc, scheme.SchemeIdx, p, res, moreTabs, sb);

					// Blank lines only separate blocks that wrote something, and none follows the
					// last block.
					if (appendedSomething && i != group.Count - 1)      // not last item
						sb.AppendLine();
				}

				// Guarded groups are closed.
				if (gapDownSamplingNeeded)
				{
					// Closes the guard.
					sb.AppendLine(tabs + "}");
					// A blank line follows the guard.
					sb.AppendLine();
				}

			}


			// The grouped code of this type.
			return sb;
		}

		/// <summary>
		/// Writes an init and a run function, each holding only "// no Scheme" and a return, so the
		/// prototypes and DrawControlData still resolve for an unused scheme.
		/// </summary>
		private static void HandleEmptyScheme(DCCtoC_Scheme scheme, StringBuilder cFile)
		{
			// No placeholder line is requested, so ProcessScheme can return these stubs without a
			// replacement.
			OpenFunction(cFile, "Draw Control initialization function for Scheme " + scheme.SchemeStr,
				DCCtoC_Defines.InitDrawControlFunc(scheme.SchemeIdx));
			// Closes the init stub as empty.
			CloseFunction(cFile, true);

			// Opens the run stub.
			OpenFunction(cFile, "Draw Control function for Scheme " + scheme.SchemeStr, DCCtoC_Defines.DrawControlFunc(scheme.SchemeIdx));
			// Closes the run stub as empty.
			CloseFunction(cFile, true);
		}

		/// <summary>
		/// Returns the idle code and memory allocations
		/// </summary>
		private static StringBuilder GenerateIdleBlocksCodeAndMemAllocs(DCCtoC_Scheme scheme, DCCtoC_Params p, DCCtoC_Result res)
		{
			// Builder for the idle code.
			StringBuilder sb = new StringBuilder();


			// Uses every sorted block without gap grouping, producing the one-tab, unguarded idle
			// code used by the init function.
			List<DCCtoC_Block> blocks = scheme.SortedBlocks;
			// Blocks are visited in sorted order.
			for (int i = 0; i < blocks.Count; ++i)
			{
				// The block being written.
				DCCtoC_Block block = blocks[i];
				// Memory allocation is requested here, unlike the gap-grouped Idle pass, which
				// passes false.
				bool appendedSomething = block.AppendCode(DCCtoC_Block.CodeTypes.Idle, true, scheme.SchemeIdx, p, res, 1, sb);
				// Blank lines are placed between blocks that wrote something, never after the
				// last.
				if (appendedSomething && i != blocks.Count - 1)      // not last item
					sb.AppendLine();
			}

			// The unguarded idle code.
			return sb;
		}

		/// <summary>
		/// Writes a comment, an optional out-params placeholder, and the opening of a void
		/// function; a CloseFunction call must follow to finish it.
		/// </summary>
		private static void OpenFunction(StringBuilder cFile, string comment, string funcName, bool addOutsLine = false)
		{
			// The comment line above the function.
			cFile.AppendLine("// " + comment);
			// The placeholder must later be replaced, as ProcessScheme does with its out
			// allocations.
			if (addOutsLine)
				cFile.AppendLine("###_REPLACE_OUT_PARAMS");
			// A blank line before the signature.
			cFile.AppendLine();
			// The function signature.
			cFile.AppendLine("void " + funcName + "(void)");
			// Opens the function body.
			cFile.AppendLine("{");
		}

		/// <summary>
		/// C_Hash overload: the text is built in a StringBuilder by the other overload and then
		/// added in one piece, so both kinds of output close functions the same way.
		/// </summary>
		private static void CloseFunction(C_Hash cFile, bool isEmpty)
		{
			// Temporary builder for the closing text.
			StringBuilder sb = new StringBuilder();
			// Builds the closing text.
			CloseFunction(sb, isEmpty);
			// Adds it to the C_Hash in one piece.
			cFile.AppendStringBuilder(sb);
		}
		/// <summary>
		/// Ends a function with a "// no Scheme" marker for stubs or a blank line otherwise, then
		/// an explicit return, the closing brace and a blank line.
		/// </summary>
		private static void CloseFunction(StringBuilder cFile, bool isEmpty)
		{
			// isEmpty selects the stub marker.
			if (isEmpty)
				cFile.AppendLine("\t// no Scheme");
			else
				cFile.AppendLine();
			// An explicit return is always written.
			cFile.AppendLine($"\treturn;");
			// The closing brace.
			cFile.AppendLine("}");
			// A blank line after the function.
			cFile.AppendLine();
		}

		/// <summary>
		/// Writes the scheme's Active/Idle value into its gldDrawSignals slot; val is C text such
		/// as "0.0" or "1.0".
		/// </summary>
		private static void AppendSignalActiveIdle(DCCtoC_Scheme scheme, DCCtoC_Params p, string val, int nTabs, StringBuilder cFile)
		{
			// The indent string for these lines.
			string tabsInit = new string('\t', nTabs);
			// Comment line in the generated code.
			cFile.AppendLine(tabsInit + "// Signal Active/Idle for the user");
			// Writes the value into gldDrawSignals for this scheme.
			cFile.AppendLine($"{tabsInit}{DCCtoC_Defines.gldDrawSignals}[{DCCtoC_Defines.DEF_SCHEME(scheme.SchemeIdx)}][{p.DRAW_SIGNALS_INDEX_IS_ACTIVE}] = {val};");
			// A blank line follows it.
			cFile.AppendLine();
		}

		/// <summary>
		/// Writes nothing unless p.OfflineMode is set.
		/// </summary>
		private static void AppendOfflineComment(DCCtoC_Params p, C_Hash sb)
		{
			// Writes the marker only in offline mode.
			if (p.OfflineMode)
				sb.AppendLine($"***COMPILATION PERFORMED IN OFFLINE MODE!!! DO NOT DOWNLOAD TO CONTROLLER!!!***");
		}

		/// <summary>
		/// Checks a string against its C char array size and returns it as a brace-wrapped C string
		/// initializer, e.g. "1.2" becomes {"1.2"}. A longer string throws a localized error
		/// showing the string and the limit. A null string fails at the Length check with a
		/// NullReferenceException.
		/// </summary>
		private static string AssertLen(string what, int max)
		{
			// Throws when the string is longer than max.
			if (what.Length > max)
				throw new Exception(Local.Format(Local.InformationStringTooLongError, what, max));

			// Wraps the string in braces and quotes.
			return "{\"" + what + "\"}";
		}
	}
}
