/*
 * Holds one line of a UPL source file with its file name, line number, owning .pup scope and
 * project path, and offers the preprocessing steps that run on that line. These steps strip
 * comments, detect #include, record #define, #definevar, #globalvar, #defineptr and #information
 * entries in a TableManager, parse main, task and function headers, substitute defines and array
 * element uses, and rewrite runtask calls. LineText is mutable and several methods rewrite it in
 * place, so each step sees the result of any earlier rewrite. Controller limits are read from
 * UplRunner on first use and cached in static fields, with zero meaning not yet loaded. Every
 * syntax error is raised as a UPLException carrying the file name and line number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UPLCompiler.Preprocess.Results;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.ProjectHierarchy
{
  internal class FileLine
  {
    #region Precompiled REs
    /// <summary>
    /// Requires a letter followed by at least one word character, so names need two or more
    /// characters. It is anchored only at the start, so characters after a valid prefix are not
    /// rejected by this pattern.
    /// </summary>
    private static readonly Regex _NameRx = new Regex(@"^(?<Name>[a-zA-Z]+\w+)", RegexOptions.Compiled);
    /// <summary>
    /// Matches a whole variable spec: a name, zero or more bracketed indexers (each kept as a
    /// separate capture of Indexers) and an optional {alloc}, e.g. "arr[3][4]{10}".
    /// </summary>
    private static readonly Regex _DefvarRx =
        new Regex(@"^(?<Name>[a-zA-Z]+\w+) ?((?<Indexers>\[ ?\w+ ?\])+)? ?(?<Alloc>\{ ?\w+ ?\})?$", RegexOptions.Compiled);
    /// <summary>
    /// Matches the UserParam form name{Axis, index}, e.g. "pos{X, 2}". A comma inside the braces
    /// keeps this form from matching _DefvarRx.
    /// </summary>
    private static readonly Regex _UserParamRx =
      new Regex(@"^(?<Name>[a-zA-Z]+\w+) ?(?<Alloc>\{ ?(?<Axis>\w+) ?, ?\w+ ?\})$", RegexOptions.Compiled);
    /// <summary>
    /// Group 1 is the identifier and group 2 captures each bracketed index, possibly with a leading
    /// space. An index may hold word characters, spaces, arithmetic signs, parentheses and a nested
    /// name[digits].
    /// </summary>
    private static readonly Regex _ArrDimRx =
      new Regex(@"(\w+)(\s?\[(\w|\s|\+|\-|\*|\\|\(|\)|(\w+\s?\[\s?\d+\s?\]))+\])+", RegexOptions.Compiled);
    /// <summary>
    /// Detects an "= {...}" initializer. Lines that contain one are left out of array-use
    /// rewriting.
    /// </summary>
    private static readonly Regex _ArrDimFlsRx = new Regex(@"= ?\{.+\}", RegexOptions.Compiled);
    #endregion

    #region Consts
    private static readonly string MacroErr = @"Invalid #define directive.
Expecting: #define 'NAME' 'exp; ...; exp'";
    public static readonly char[] ArgsSep = new[] { ',' };
    /// <summary>
    /// Characters that count as word boundaries around a name during matching and replacement.
    /// Letters, digits and '_' are not in the set, so "MAXX" is not treated as a use of "MAX".
    /// </summary>
    private static readonly HashSet<char> _NameDelimiters = new HashSet<char>(new[]
    { ' ', ',', ';', '+', '-', '*', '/', '!', '=', '%', '&', '|', '^', '~', '<', '>', '{', '}',
      '[', ']', '(', ')', '\r', '\n' });
    #endregion

    /// <summary>
    /// Path of directory containing the .pup project
    /// </summary>
    private readonly string _ProjectPath;
    public int LineNumber { get; }
    public string ScopePupFile { get; }
    public string SourceFileName { get; }
    public string LineText { get; set; }

    /// <param name="projectPath">Path of directory containing the .pup project</param>
    /// <param name="scopePupFile">Which .pup or .puh file this line belongs to by the rules
    /// of uplpp. May be different for .puh files that get included</param>
    public FileLine(string sourceFileName, int lineNumber, string lineText,
      string projectPath, string scopePupFile)
    {
      SourceFileName = sourceFileName;
      LineNumber = lineNumber;
      LineText = lineText;
      ScopePupFile = scopePupFile;
      _ProjectPath = projectPath;
    }

    public void HandleLineComments()
    {
      const string _BlockComments = @"/\*(.*?)\*/";
      const string _LineComments = @"//(.*?)(\r?\n|$)";
      const string _Strings = @"""((\\[^\n]|[^""\n])*)""";
      const string _VerbatimStrings = @"@(""[^""]*"")+";

      // remove all comments but keep string literals
      LineText = Regex.Replace(LineText, string.Format("{0}|{1}|{2}|{3}",
          _BlockComments, _LineComments, _Strings, _VerbatimStrings),
          match => match.Value.StartsWith("/*") ? "" :
                  match.Value.StartsWith("//") ? match.Groups[3].Value :
                      // Keep the literal strings
                      match.Value,
          RegexOptions.Singleline);
    }

    /// <summary>
    /// Returns the lowercased file name of a leading "#include" line, or null for other lines. The
    /// name must end in .puh2. "#include " found anywhere else in the line is an error.
    /// </summary>
    public string HandleIncludeDirective()
    {
      if (LineText.StartsWith("#include "))
      {
        var file = LineText.Remove(0, "#include ".Length);
        if (!LineText.EndsWith(".puh2")) { throw new UPLException(SourceFileName,
          LineNumber, "File: " + file + " is not of type .puh2"); }
        return file.ToLower();
      }
      if (LineText.Contains("#include "))
      { throw new UPLException(SourceFileName, LineNumber, "Illegal #include line"); }
      return null;
    }

    /// <summary>
    /// Only "#define " lines are handled here, and true is returned once the define has been
    /// recorded.
    /// </summary>
    public bool ReadDefineDirectives(TableManager tableManager)
    {
      return LineText.StartsWith("#define ") && HandleDefineDirective(tableManager);
    }

    /// <summary>
    /// Returns false for lines that are not directives. Any other line starting with '#' that is
    /// not #information, #globalvar, #definevar or #defineptr throws.
    /// </summary>
    public bool ReadNonDefineDirectives(TableManager tableManager)
    {
      if (!LineText.StartsWith("#")) { return false; }
      if (LineText.StartsWith("#information "))
      {
        var text = LineText.Remove(0, "#information ".Length);
        if (text.Contains('>')) { throw new UPLException(SourceFileName,
          LineNumber, "#information directive must not contain '>'"); }
        tableManager.InfoEntries.Add(text);
        return true;
      }
      if (LineText.StartsWith("#globalvar "))
      { return HandleDefineVarDirective(tableManager, true); }
      if (LineText.StartsWith("#definevar "))
      { return HandleDefineVarDirective(tableManager, false); }
      if (LineText.StartsWith("#defineptr "))
      { return HandleDefinePtrDirective(tableManager); }
      throw new UPLException(SourceFileName, LineNumber, "Unexpected directive: " + LineText);
    }

    /// <summary>
    /// Returns an empty string for lines without the "label:" prefix. Labels are validated with the
    /// task and function length limit.
    /// </summary>
    public string GetLabelName()
    {
      const string pref = "label:";

      if (!LineText.StartsWith(pref)) { return ""; }
      var name = LineText.Remove(0, pref.Length).TrimStart();
      ValidateDefineName(name, PreprocEntity.Label, "");
      return name;
    }

    /// <summary>
    /// Handles both #globalvar and #definevar. The plain form (scalar or array, optional static
    /// allocation) is tried first, then the UserParam form. Anything else is a syntax error.
    /// </summary>
    private bool HandleDefineVarDirective(TableManager tableManager, bool isGlobal)
    {
      var prefStr = isGlobal ? "#globalvar " : "#definevar ";
      var badSyntaxExc = @"Invalid " + prefStr + @"directive.
Expecting: " + prefStr + @"'NAME' or 'NAME[arrSize]' or 'NAME[arrSize][arrSize][..]' (opt.: {static alloc.}, {Axis,arrIdx} for UserParam, 'w' for WATCH)";
      // Both prefixes are 11 characters long, so removing the #definevar length strips either one.
      var all = LineText.Remove(0, "#definevar ".Length);
      // A trailing " w" (any case) requests WATCH. It is cut off before matching because neither
      // pattern allows it.
      var watch = all.EndsWith(" w", StringComparison.InvariantCultureIgnoreCase);
      if (watch) { all = all.Remove(all.Length - 2, 2); }

      var match = _DefvarRx.Match(all);
      if (match.Success) // Definevar
      {
        var name = match.Groups["Name"].Value;
        ValidateDefineName(name, PreprocEntity.Definevar);

        List<int> arrStarts = null;
        var group = match.Groups["Indexers"];
        if (group.Success)
        {
          if (watch) { throw new UPLException(SourceFileName, LineNumber,
            "An 'array' define can't be added to 'watch' automatically"); }

          arrStarts = new List<int>();
          foreach (Capture item in group.Captures)
          { arrStarts.Add(GetIntCheckDefines(item.Value, '[', ']', tableManager, badSyntaxExc)); }
        }

        group = match.Groups["Alloc"];
        // -1 marks that no {alloc} was given.
        var alloc = group.Success ? GetIntCheckDefines(group.Value, '{', '}', tableManager, badSyntaxExc) : -1;

        tableManager.AddGenDataEntry(name, arrStarts, isGlobal, watch, this, alloc);
        return true;
      }

      match = _UserParamRx.Match(all); // UserParam
      if (match.Success)
      {
        var name = match.Groups["Name"].Value;
        ValidateDefineName(name, PreprocEntity.DefineUserParam);
        // The axis is replaced by its define target when one exists in scope, otherwise the raw
        // text is kept.
        var axis = GetDefineTarget(match.Groups["Axis"].Value, tableManager);
        // The index is the text between the comma and '}', e.g. "{X, 2}" yields 2.
        var arrIdx = GetIntCheckDefines(match.Groups["Alloc"].Value, ',', '}', tableManager, badSyntaxExc);
        tableManager.AddUserParamEntry(name, this, axis, arrIdx, watch, isGlobal);
        return true;
      }

      // No matches, bad syntax
      throw new UPLException(SourceFileName, LineNumber, badSyntaxExc);
    }

    /// <summary>
    /// The line is split on single spaces to get the name. The expression is everything after
    /// "#define NAME ", so "#define MAX a + b" gives the expression "a + b" with its inner spaces
    /// kept.
    /// </summary>
    private bool HandleDefineDirective(TableManager tableManager)
    {
      var split = LineText.Split(' ');
      if (split.Length < 3)
      { throw new UPLException(SourceFileName, LineNumber, @"Invalid #define directive.
Expecting: #define 'NAME' 'EXPRESSION' (or 'exp; ...; exp')"); }

      ValidateDefineName(split[1], PreprocEntity.Define);

      var expression = LineText.Substring(split[0].Length + split[1].Length + 2);
      // Multi-line
      if (expression.Contains(";"))
      {
        // Each ';'-separated part is trimmed of spaces. An empty part, e.g. from a trailing ';',
        // is rejected.
        List<string> expressions = expression.Split(';').Select(d => d.Trim(' ')).ToList();
        if (expressions.Any(string.IsNullOrEmpty))
          throw new UPLException(SourceFileName, LineNumber, MacroErr);

        tableManager.AddMultiLineDefineEntry(split[1], this, expressions);
      }
      else
      { tableManager.AddDefineEntry(split[1], this, expression); }

      return true;
    }

    /// <summary>
    /// Requires exactly "#defineptr NAME MNEMONIC". The mnemonic is resolved through a define if
    /// one exists, converted to a CAN code, and stored as an ordinary define whose text is the code
    /// in parentheses.
    /// </summary>
    private bool HandleDefinePtrDirective(TableManager tableManager)
    {
      var split = LineText.Split(' ');
      if (split.Length != 3)
      { throw new UPLException(SourceFileName, LineNumber, @"Invalid #defineptr directive.
Expecting: #defineptr 'NAME' 'MNEMONIC'"); }

      ValidateDefineName(split[1], PreprocEntity.Define);

      try
      {
        var target = GetDefineTarget(split[2], tableManager);
        int canCode = UplRunner.GetComplexCanDescription(target);
        tableManager.AddDefineEntry(split[1], this, string.Format("({0})", canCode));
        return true;
      }
      catch (Exception ex)
      {
        throw new UPLException(SourceFileName, LineNumber, "Invalid #defineptr target: " +
          "can't resolve CAN code: " + ex.Message);
      }
    }

    #region Task and Functions declarations
    /// <summary>
    /// Returns false for lines that are not main headers. ')' must be the last character, and the
    /// bracket pairs must contain exactly six numbers. "main([1, 2],[3, 4],[5, 6])" splits into
    /// "[1", " 2]", ... and cleans up to 1..6.
    /// </summary>
    public bool HandleMainTaskDeclaration(TableManager tableManager)
    {
      if (!LineText.StartsWith("main(") && !LineText.StartsWith("main (")) { return false; }

      var startIdx = LineText.IndexOf('(');
      var endIdx = LineText.IndexOf(')');
      if (endIdx != LineText.Length - 1)
      { throw new UPLException(SourceFileName, LineNumber, _MainErr); }
      var split = LineText.Substring(startIdx + 1, endIdx - startIdx - 1).Split(ArgsSep);
      if (split.Length != 6)
      { throw new UPLException(SourceFileName, LineNumber, _MainErr); }
      for (var i = 0; i < split.Length; i++)
      {
        split[i] = split[i].Replace("[", "");
        split[i] = split[i].Replace("]", "");
        split[i] = split[i].Trim();
      }

      try
      { tableManager.SetDynamicBounds(split.Select(int.Parse).ToArray()); }
      catch (UPLException ex)
      { throw new UPLException(SourceFileName, LineNumber, ex.Description); }
      catch (Exception)
      { throw new UPLException(SourceFileName, LineNumber, _MainErr); }

      // The header is rewritten as a task named main with allocation 1, so it goes through the
      // task path afterwards. GetTaskParameters skips name validation for "main".
      LineText = "task:main{1}";
      return true;
    }
    private const string _MainErr = @"Invalid 'main' directive.
Expecting: main([a, b],[c, d],[e, f])";

    public bool IsMainEndLine()
    { return LineText == "endofmain"; }

    private const string _Local = "local:";
    private const string _EventPref = "Event#";

    /// <summary>
    /// Expects the line to start with "task:". "task: Run{3}" gives name "Run" and allocation 3.
    /// Without braces the allocation is -1 and the whole remainder is the name. When braces are
    /// present, '}' must end the line.
    /// </summary>
    public TaskParameters GetTaskParameters(TableManager tableMgr)
    {
      var line = LineText.Remove(0, "task:".Length).TrimStart();
      var alloc = GetStaticAlloc(line, UplRunner.MaxProgTaskValue, tableMgr,
        "Invalid Task format.\nExpecting: 'task:Name' or 'task:Name{#Task}'", true);
      var name = alloc == -1 ? line : line.Substring(0, line.IndexOf('{')).TrimEnd();
      if (name != "main")
      { ValidateDefineName(name, PreprocEntity.Task); }
      return new TaskParameters(name, alloc);
    }

    private const string _FuncErr = @"Invalid Function format.
Expecting: 'function: [opt.]Out1,.. = Name([opt.]In1,..) [opt]'[Event#..]' [opt.]'{#Func}' [opt.]'local: Var1,..'";
    private static int _MaxInArgs;
    private static int _MaxOutArgs;
    private static int _MaxArgs;

    /// <summary>
    /// The header is parsed left to right. Optional OUT names before '=', then the name and IN
    /// arguments in parentheses, an optional [Event#N], an optional {alloc}, and an optional
    /// "local:" list that runs to the end of the line.
    /// </summary>
    public FunctionParameters GetFunctionParameters(TableManager tableMgr)
    {
      // Zero means the limits have not been loaded yet. They are fetched once and shared by all
      // FileLine instances.
      if (_MaxInArgs == 0)
      {
        _MaxInArgs = UplRunner.GetMaxValueSetDefaultOnFail("Return", 10);
        _MaxOutArgs = UplRunner.GetMaxArrayIndexSetDefaultOnFail("Return", 5) - 1;
        _MaxArgs = UplRunner.GetMaxArrayIndexSetDefaultOnFail("ProgArgThis", 20);
      }

      var line = LineText.Remove(0, "function:".Length).TrimStart();

      var funcOut = GetFuncOutArgs(line);
      if (funcOut.Length != 0)
      {
        if (funcOut.Length > _MaxOutArgs)
        { throw new UPLException(SourceFileName, LineNumber,
          string.Format("up to {0} OUT arguments allowed", _MaxOutArgs)); }
        foreach (var item in funcOut)
        { ValidateDefineName(item, PreprocEntity.Function, "OUT argument"); }
        var equalSign = line.IndexOf('=');
        // Everything up to and including the first '=' is dropped, so the rest starts at the
        // function name.
        line = line.Remove(0, equalSign + 1).TrimStart();
      }

      var openIdx = line.IndexOf('(');
      var closeIdx = line.IndexOf(')');
      if (openIdx < 0 || closeIdx < openIdx) { throw new UPLException(SourceFileName,
        LineNumber, _FuncErr); }

      var name = line.Substring(0, openIdx).TrimStart();
      ValidateDefineName(name, PreprocEntity.Function);

      var inArgs = new string[0];
      // Empty parentheses mean no IN arguments.
      if (line.Substring(openIdx + 1, closeIdx - openIdx - 1).Length != 0)
      {
        inArgs = line.Substring(openIdx + 1, closeIdx - openIdx - 1).Split(ArgsSep);
        if (inArgs.Length > _MaxInArgs)
        { throw new UPLException(SourceFileName, LineNumber,
          string.Format("up to {0} IN arguments allowed", _MaxInArgs)); }
        for (var i = 0; i < inArgs.Length; i++)
        {
          inArgs[i] = inArgs[i].Trim();
          ValidateDefineName(inArgs[i], PreprocEntity.Function, "IN argument");
        }
      }


      var arg = new string[0];
      // The local list takes all text after "local:" to the end of the line, split on commas.
      var localIdx = line.IndexOf(_Local, StringComparison.InvariantCulture);
      // local:
      if (localIdx > 0)
      {
        var localLine = line.Substring(localIdx + _Local.Length).Trim();
        if (localLine.Length == 0) { throw new UPLException(SourceFileName, LineNumber, 
          "Invalid local parameters definition"); }
        arg = localLine.Split(ArgsSep);
        for (var i = 0; i < arg.Length; i++)
        {
          arg[i] = arg[i].Trim();
          ValidateDefineName(arg[i], PreprocEntity.Function, "local parameter");
        }
      }
      // The combined count of IN, OUT and local names is limited as well as each group alone.
      if (inArgs.Length + funcOut.Length + arg.Length > _MaxArgs)
      { throw new UPLException(SourceFileName, LineNumber,
        string.Format("up to {0} arguments allowed", _MaxArgs)); }

      var eventNum = 0;
      var tmpStart = line.IndexOf('[');
      var tmpEnd = line.IndexOf(']');
      // The first '[' in the line must open "[Event#N]" with N an integer. Event functions may
      // have no IN, OUT or local arguments, and N must be within the controller's event range.
      if (tmpStart > 0) // Event function
      {
        if (tmpEnd < tmpStart) { throw new UPLException(SourceFileName, LineNumber, _FuncErr); }
        var tmp = line.Substring(tmpStart + 1, tmpEnd - tmpStart - 1);
        if (!tmp.StartsWith(_EventPref))
        { throw new UPLException(SourceFileName, LineNumber, _FuncErr); }
        if (!int.TryParse(tmp.Remove(0, _EventPref.Length), out eventNum))
        { throw new UPLException(SourceFileName, LineNumber, _FuncErr); }

        if (inArgs.Length != 0 || funcOut.Length != 0 || arg.Length != 0)
        { throw new UPLException(SourceFileName, LineNumber,
            "function with 'Event' isn't allowed to have IN/OUT/Local arguments"); }
        ValidateProgEventEn(eventNum, SourceFileName, LineNumber);
      }

      // The closing '}' has to end the line only when no local list follows it.
      var alloc = GetStaticAlloc(line, UplRunner.MaxProgFuncCallVal, tableMgr,
        _FuncErr, arg.Length == 0);
      // With neither an allocation nor locals, nothing may follow the ']' of an event tag, or the
      // ')' when there is no tag.
      if (alloc == -1 /* Not defined by user */ && arg.Length == 0)
      {
        if (tmpStart > 0 && tmpEnd != line.Length - 1)   // Check if there's characters after "]"
        {
          throw new UPLException(SourceFileName, LineNumber, _FuncErr);
        }
        if (tmpStart < 0 && closeIdx != line.Length - 1) // Check if there's characters after ")"
        {
          throw new UPLException(SourceFileName, LineNumber, _FuncErr);
        }
      }
      return new FunctionParameters(name, SourceFileName, inArgs, funcOut, arg, eventNum, alloc);
    }

    /// <summary>
    /// Returns an empty array when there is no '='. Otherwise it returns the trimmed,
    /// comma-separated names before the first '='.
    /// </summary>
    public string[] GetFuncOutArgs(string lineToWork)
    {
      var idx = lineToWork.IndexOf('=');
      if (idx == -1) { return new string[0]; }
      var ret = lineToWork.Substring(0, idx).Split(ArgsSep);
      if (ret.Length == 0) { throw new UPLException(SourceFileName, LineNumber, _FuncErr); }
      for (var i = 0; i < ret.Length; i++) { ret[i] = ret[i].Trim(); }
      return ret;
    }
    #endregion

    #region Defines
    /// <summary>
    /// Checks if the task/function has memory allocation defined.
    /// </summary>
    /// <returns>-1 if not defined, or positive int of user input.</returns>
    private int GetStaticAlloc(string line, int maxVal, TableManager tableMgr, string err,
      bool throwOnNotLineEnd)
    {
      // Uses the first '{' and '}' in the line. A value outside [1, maxVal] throws even when it
      // came from a define.
      if (line.IndexOf('{') == -1) { return -1; } // Static allocation is not defined by user
      var tmp = line.IndexOf('}');
      if (throwOnNotLineEnd && tmp != line.Length - 1)
      { throw new UPLException(SourceFileName, LineNumber, err); }

      var alloc = GetIntCheckDefines(line, '{', '}', tableMgr, err);
      if (alloc <= 0 || alloc > maxVal)
      {
        throw new UPLException(SourceFileName, LineNumber,
          string.Format("Allowed allocation range is [1,{0}]", maxVal));
      }
      return alloc;
    }

    /// <summary>
    /// Takes the text between the first open and first close character. It accepts an integer
    /// literal or a define name in this file's scope whose target is an integer. "{ SIZE }" with
    /// "#define SIZE 8" yields 8. Zero or negative values throw.
    /// </summary>
    private int GetIntCheckDefines(string line, char open, char close,
      TableManager tableMgr, string err)
    {
      var openIdx = line.IndexOf(open);
      var closeIdx = line.IndexOf(close);
      if (closeIdx <= openIdx) { throw new UPLException(SourceFileName, LineNumber, err); }

      var val = line.Substring(openIdx + 1, closeIdx - openIdx - 1).Trim();
      // Check if it's an #define name
      if (!int.TryParse(val, out var parsedVal))
      {
        var target = GetDefineTarget(val, tableMgr);
        // GetDefineTarget returns the name unchanged when no define matches, so equality here
        // means the name is unknown.
        if (target == val)
        { throw new UPLException(SourceFileName, LineNumber,
          "Unresolved allocation parameter: " + val); }
        if (!int.TryParse(target, out parsedVal))
        { throw new UPLException(SourceFileName, LineNumber,
          "Invalid allocation parameter: " + val + ": " + target); }
      }
      if (parsedVal <= 0) { throw new UPLException(SourceFileName,
          LineNumber, "Allocation/index value must be > 0"); }
      return parsedVal;
    }

    /// <returns>The original reference if not found</returns>
    private string GetDefineTarget(string defName, TableManager tableMgr)
    {
      // A define applies only when its ScopePupFile equals this line's SourceFileName. When no
      // define matches, the name itself is returned.
      return tableMgr.Defines.Find(d => d.Name == defName && d.ScopePupFile == SourceFileName)?.Target
        ?? defName;
    }
    #endregion

    #region Handling Replacements
    /// <summary>
    /// Checks if the current line contains a specific string. (Case insensative)
    /// </summary>
    public bool LineContains(string define)
    {
      // The search ignores case and checks only the first occurrence for whole-word boundaries,
      // using _NameDelimiters or the line's start and end.
      var start = LineText.IndexOf(define, StringComparison.InvariantCultureIgnoreCase);
      if (start == -1) { return false; }                        // Not contained
      if (start != 0 && !_NameDelimiters.Contains(LineText[start - 1])) { return false; }

      var finish = start + define.Length - 1;
      return finish == LineText.Length - 1 || _NameDelimiters.Contains(LineText[finish + 1]);
    }

    /// <summary>
    /// Matching is case-sensitive and whole-word. After a replacement the search continues past the
    /// inserted text, so a replacement that contains the name is not replaced again. For "MAX"→"10"
    /// in "a=MAX+MAXX", the first use becomes "10" and "MAXX" is skipped because the next character
    /// 'X' is not a delimiter.
    /// </summary>
    public void ReplaceAllInLine(string define, string replaceTo)
    {
      var start = 0;
      while ((start = LineText.IndexOf(define, start, StringComparison.InvariantCulture)) != -1)
      {
        if (start != 0 && !_NameDelimiters.Contains(LineText[start - 1]))
        { start += define.Length; continue; }

        var finish = start + define.Length - 1;
        if (!(finish == LineText.Length - 1 || _NameDelimiters.Contains(LineText[finish + 1])))
        { start += define.Length; continue; }

        ReplaceAtIndex(start, define, replaceTo);
        start += replaceTo.Length;
      }
    }

    /// <summary>
    /// Rewrites uses of #definevar arrays into element accesses on the allocated base, using
    /// 1-based row-major indexing. Unknown names are left alone. A known name must have an
    /// allocation in this file's scope and must be an array.
    /// </summary>
    public void ReplaceDefinevarArraysUses(List<DefinevarData> definevars)
    {
      var matches = _ArrDimRx.Matches(LineText);
      if (matches.Count == 0) { return; }
      if (_ArrDimFlsRx.Matches(LineText).Count > 0) { return; } // filters matrix initializations

      foreach (Match match in matches)
      {
        var defText = match.Groups[0].Value;
        var name = match.Groups[1].Value;
        var defdefvar = definevars.Find(d => d.Name == name);
        if (defdefvar == null) { continue; }

        var alloc = defdefvar.FindAlloc(SourceFileName);
        if (alloc == null)
        { throw new UPLException(SourceFileName, LineNumber,
          name + " is not defined within the scope of this file"); }

        if (alloc.ArrDims == null)
        { throw new UPLException(SourceFileName, LineNumber,
          name + " is not an array"); }

        string replacement;
        // A target that FindTarget returns for this exact use text replaces it directly. Otherwise
        // the flat index is built here.
        var target = defdefvar.FindTarget(defText, SourceFileName);
        if (!string.IsNullOrEmpty(target))
        { replacement = target; }
        else
        {
          var indexers = new List<string>();
          foreach (Capture capture in match.Groups[2].Captures)
          { var capValue = capture.Value.TrimStart(); indexers.Add(capValue.Substring(1, capValue.Length - 2)); }
          var indCount = indexers.Count;
          if (indCount != alloc.ArrDims.Count)
          { throw new UPLException(SourceFileName, LineNumber, string.Format(@"{0} is declared as a {1}-D array but used as {2}-D array",
            name, alloc.ArrDims.Count, indCount)); }

          var arrIdx = "";
          // For dims [3,4] and use arr[2][3], the loop adds "(2 - 1) * 4 +" and then "3" is
          // appended. The result is "Base[Start + (2 - 1) * 4 +3 - 1]", which is Start + 6.
          for (var i = 0; i < indCount - 1; i++)
          {
            VerifySimpleIndex(indexers[i], alloc.ArrDims[i]);
            var mul = 1;
            for (var j = i + 1; j < indCount; j++) { mul *= alloc.ArrDims[j]; }
            arrIdx += string.Format("({0} - 1) * {1} +", indexers[i], mul);
          }
          var last = indexers.Last();
          VerifySimpleIndex(last, alloc.ArrDims.Last());
          arrIdx += last;

          replacement = string.Format("{0}[{1} + {2} - 1]", alloc.BaseTarget,
            alloc.AllocStart, arrIdx);
        }
        // Every whole-word occurrence of the same use text in the line is replaced at once.
        ReplaceAllInLine(defText, replacement);
      }
    }

    /// <summary>
    /// Only literal integer indexes are range-checked against 1..maxDim. Expressions are left
    /// unchecked.
    /// </summary>
    private void VerifySimpleIndex(string indexer, int maxDim)
    {
      if (int.TryParse(indexer, out var val))
      {
        if (val < 1 || val > maxDim)
        { throw new UPLException(SourceFileName, LineNumber, string.Format("Array index outside of allowed range: [1-{0}]", maxDim)); }
      }
    }

    private void ReplaceAtIndex(int startOfDef, string what, string replaceTo)
    {
      var first = LineText.Substring(0, startOfDef);
      var last = LineText.Remove(0, startOfDef + what.Length);
      LineText = first + replaceTo + last;
    }
    #endregion

    #region CAN calls
    private const string TaskCallErr = @"Invalid task call format.
Expecting: 'runtask(<Name>, <Thread>, <Thread priority>)'";
    private static int _MaxThread;
    private static int _MaxProgPriority;

    /// <summary>
    /// Returns null for lines that are not runtask calls. "runtask(Blink, 2, 5)" with Blink
    /// allocated at 3 rewrites this line to "AProgRun[2],3" and returns a new line
    /// "AProgPriority[2]=5" with the same file, line number and scope.
    /// </summary>
    public FileLine ReplaceTaskInvocation(List<TaskFuncEntry> tasks)
    {
      // The limits are loaded before the runtask check, so the first call loads them whatever the
      // line holds.
      if (_MaxThread == 0)
      { _MaxThread = UplRunner.GetMaxArrayIndexSetDefaultOnFail("ProgRun", 8); }
      if (_MaxProgPriority == 0)
      { _MaxProgPriority = UplRunner.GetMaxValueSetDefaultOnFail("ProgPriority", 10); }

      if (!LineText.StartsWith("runtask(") && !LineText.StartsWith("runtask ("))
      { return null; }

      var startIdx = LineText.IndexOf('(');
      var endIdx = LineText.IndexOf(')');
      if (endIdx != LineText.Length - 1)
      { throw new UPLException(SourceFileName, LineNumber, TaskCallErr); }
      var split = LineText.Substring(startIdx + 1, endIdx - startIdx - 1).Split(ArgsSep);
      if (split.Length != 3)
      { throw new UPLException(SourceFileName, LineNumber, TaskCallErr); }
      if (!int.TryParse(split[1].Trim(), out var thread) || thread < 1 || thread > _MaxThread)
      { throw new UPLException(SourceFileName, LineNumber,
        string.Format("Invalid Thread: must be between 1 and {0}", _MaxThread)); }
      if (!int.TryParse(split[2].Trim(), out var threadPri) || threadPri < 1 || threadPri > _MaxProgPriority)
      { throw new UPLException(SourceFileName, LineNumber,
        string.Format("Invalid Thread Priority: must be between 1 and {0}", _MaxProgPriority)); }

      var taskName = split[0].Trim();
      var task = tasks.FirstOrDefault(d => d.Name == taskName);
      if (task == null)
      { throw new UPLException(SourceFileName, LineNumber, "Task \'" + taskName + "\' is not recognized"); }

      LineText = string.Format("A{0}[{1}],{2}", "ProgRun",
        thread, task.AllocatedPlace);
      var priority = string.Format("A{0}[{1}]={2}", "ProgPriority",
        thread, threadPri);
      return new FileLine(SourceFileName, LineNumber, priority, _ProjectPath, ScopePupFile);
    }
    #endregion

    /// <summary>
    /// Checks, in order: length (Label and Function use the task/function limit, all others the
    /// define limit), the leading-letter pattern, language keywords, then controller names. A
    /// controller name passes only for a Define while UplRunner.AllowRedefinition is set.
    /// </summary>
    private void ValidateDefineName(string name, PreprocEntity defType, string type = "name")
    {
      var maxLen = (defType == PreprocEntity.Label) || (defType == PreprocEntity.Function) ? Consts.MaxTaskFuncLen : Consts.MaxDefNameLen;
      if (name.Length < Consts.MinDefNameLen || name.Length > maxLen)
      {
        throw new UPLException(SourceFileName, LineNumber,
          string.Format("Illegal {0} {1}: must be {2} to {3} characters long",
          defType, type, Consts.MinDefNameLen, maxLen));
      }
      if (!_NameRx.Match(name).Success)
      {
        throw new UPLException(SourceFileName, LineNumber, string.Format(@"Illegal {0} {1}: first character must be a letter, followed by [a-z, 0-9, '_']", defType, type));
      }
      if (Consts.FlowStartKeywords.Contains(name) || Consts.FlowKeywords.Contains(name)
        || Consts.FuncKeywords.Contains(name)
        || Consts.ProgEventKeywords.Contains(name) || Consts.RemoteCANKeywords.Contains(name))
      { throw new UPLException(SourceFileName, LineNumber,
        string.Format("Illegal {0} {1}: \'{2}\' is a reserved keyword", defType, type, name)); }
      if (!UplRunner.GetIsDefineNameLegal(name))
      {
        if (defType != PreprocEntity.Define || !UplRunner.AllowRedefinition)
        { throw new UPLException(SourceFileName, LineNumber,
          string.Format("Illegal {0} {1}: \'{2}\' is a reserved controller keyword",
          defType, type, name)); }
      }
    }

    #region Statics
    /// <summary>
    /// Static so it can be called without a FileLine. The upper bound is loaded once and cached,
    /// and eventNum must lie in [1, max].
    /// </summary>
    public static void ValidateProgEventEn(int eventNum, string sourceFileName, int lineNumber)
    {
      if (_MaxProgEventEn == 0)
      { _MaxProgEventEn = UplRunner.GetMaxArrayIndexSetDefaultOnFail("ProgEventEn", 5); }
      if (eventNum < 1 || eventNum > _MaxProgEventEn)
      { throw new UPLException(sourceFileName, lineNumber,
        string.Format("Invalid Event number: Must be between 1 and {0}",
          _MaxProgEventEn)); }
    }

    private static int _MaxProgEventEn;

    /// <summary>
    /// Same cached-limit range check as ValidateProgEventEn, applied to the event type.
    /// </summary>
    public static void ValidateProgEventType(int eventType, string sourceFileName, int lineNumber)
    {
      if (_MaxProgEventType == 0)
      { _MaxProgEventType = UplRunner.GetMaxArrayIndexSetDefaultOnFail("ProgEventType", 5); }
      if (eventType < 1 || eventType > _MaxProgEventType)
      { throw new UPLException(sourceFileName, lineNumber,
        string.Format("Invalid Event type: Must be between 1 and {0}",
          _MaxProgEventType)); }
    }

    private static int _MaxProgEventType;
    #endregion
  }
}
