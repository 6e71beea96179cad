/*
 * Parses C text with Tree-sitter and either pulls declared names out of it or rebuilds the
 * function source with a prototype for every definition placed ahead of the definitions. Each
 * public method makes its own language, parser and tree, runs one query, and passes each captured
 * node to the private walkers: NameFromDeclarator descends through declarator wrappers to an
 * identifier, and FindFirst and FindAll locate nodes by type. The Prefer and Skip sets steer every
 * name search, so changing them changes what all three public methods return. A failed parse
 * throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using TreeSitter;

public static class CDeclNameExtractorTs
{
    // Which declarator wrappers we "prefer" while looking for the name
    private static readonly HashSet<string> Prefer = new(StringComparer.Ordinal)
    {
        "declarator", "pointer_declarator", "function_declarator", "array_declarator",
        "parenthesized_declarator", "attributed_declarator"
    };

    // Stuff we skip if we’re doing a raw child scan (bodies, parameter lists, attributes)
    private static readonly HashSet<string> Skip = new(StringComparer.Ordinal)
    {
        "parameter_list", "attribute_specifier", "attribute_declaration", "initializer", "argument_list"
    };

    /// <summary>
    /// Works like NameFromDeclarator but returns the node. It also tries every wrapper child in
    /// turn and falls back to the raw scan when all of them fail.
    /// </summary>
    private static Node? IdentifierNodeFromDeclarator(Node n)
    {
        if (n.Type == "identifier" || n.Type == "field_identifier")
            return n;

        // Prefer named children that look like declarator wrappers
        foreach (var child in n.NamedChildren)
        {
            if (Prefer.Contains(child.Type))
            {
                var nested = IdentifierNodeFromDeclarator(child);
                if (nested != null) return nested;
            }
        }

        // Fallback: scan named children, skipping bodies/params/args
        foreach (var child in n.NamedChildren)
        {
            if (Skip.Contains(child.Type)) continue;

            var nested = IdentifierNodeFromDeclarator(child);
            if (nested != null) return nested;
        }

        return null;
    }

    /// <summary>
    /// Returns one name per declarator, in capture order: "int a, *b = 0;" gives a and b, because
    /// each declarator in the list is its own capture. Prototypes are declarations too, so their
    /// function names appear. The query is not limited to top level, so declarations inside
    /// function bodies match as well.
    /// </summary>
    public static List<string> GetVariableNames(string declaration)
    {
        var language = new Language("C");
        var parser = new Parser(language);
        var tree = parser.Parse(declaration) ?? throw new InvalidOperationException("Parse failed");
        var root = tree.RootNode;

        // Query all declaration.declarator nodes (init_declarator points to declarator)
        const string QDecls = "(declaration declarator: (_) @decl)";
        var q = new Query(language, QDecls);

        var names = new List<string>();
        foreach (var cap in q.Execute(root).Captures)
        {
            var nm = NameFromDeclarator(cap.Node);
            if (!string.IsNullOrEmpty(nm))
                names.Add(nm);
        }

        return names;
    }

    /// <summary>
    /// Only definitions with a body match, and parameter names are never reached: for "int f(int x)
    /// {…}" the walk returns f.
    /// </summary>
    public static List<string> GetFunctionNames(string source)
    {
        var language = new Language("C");
        var parser = new Parser(language);
        var tree = parser.Parse(source) ?? throw new InvalidOperationException("Parse failed");
        var root = tree.RootNode;

        // Only function *definitions*
        const string QFunc = "(function_definition declarator: (_) @decl)";
        var q = new Query(language, QFunc);

        var names = new List<string>();
        foreach (var cap in q.Execute(root).Captures)
        {
            var nm = NameFromDeclarator(cap.Node);
            if (!string.IsNullOrEmpty(nm))
                names.Add(nm);
        }

        return names;
    }

    /// <summary>
    /// The result contains only prototypes and definitions, so comments, includes, globals and
    /// other top-level text are dropped. The trimmed result is empty when the source holds no
    /// definitions.
    /// </summary>
    public static string GetFunctionsWithGeneratedDeclarations(string source)
    {
        if (string.IsNullOrWhiteSpace(source)) 
            return string.Empty;

        var language = new Language("C");
        var parser = new Parser(language);
        var tree = parser.Parse(source) ?? throw new InvalidOperationException("Parse failed");
        var root = tree.RootNode;

        const string QFunc = "(function_definition) @def";
        var q = new Query(language, QFunc);

        var prototypes = new List<string>();
        var originalDefs = new List<string>();

        // Collect prototypes and the text of each definition
        foreach (var cap in q.Execute(root).Captures)
        {
            var def = cap.Node;

            // Find function_declarator inside the definition (look through declarator wrappers)
            var fd = FindFirst(def, "function_declarator");
            if (fd == null) 
                continue;

            // Return type: prefer declaration_specifiers in this def (grammar-dependent)
            var spec = FindFirst(def, "declaration_specifiers");
            // The text before the declarator can carry pointer stars. For "int *foo(void) {…}" the
            // prefix is "int *", which gives the prototype "int * foo(void);".
            string returnType = spec?.Text ?? GetSpecTextByPrefix(def, fd) ?? "/*unknown_type*/";

            // Function name from declarator
            var nameNode = NameFromDeclarator(fd) ?? "/*unnamed*/";

            // Parameters list
            var paramList = FindFirst(fd, "parameter_list");
            string parameters;

            // An empty list such as "()" becomes "void", so "int f()" yields "int f(void);". Only
            // parameter_declaration and variadic_parameter children are copied.
            if (paramList == null || !paramList.NamedChildren.Any(c => c.Type == "parameter_declaration"))
            {
                parameters = "void";
            }
            else
            {
                var parts = new List<string>();
                // Each parameter is cut down to its type by deleting every identifier text as a
                // whole word and then normalizing spaces. "const char *name" becomes "const char
                // *", and "int* p" becomes "int*" and then "int *".
                foreach (var pd in paramList.NamedChildren.Where(c => c.Type == "parameter_declaration" || c.Type == "variadic_parameter"))
                {
                    // grab text then clean: remove identifiers, collapse spaces, star-move
                    string pdText = pd.Text;

                    // Remove the declared name inside the declarator, then field_identifier nodes
                    var declNode = pd.NamedChildren.LastOrDefault();
                    if (declNode != null && (Prefer.Contains(declNode.Type) || declNode.Type == "identifier"))
                    {
                        var idn = IdentifierNodeFromDeclarator(declNode);
                        int at = idn == null ? -1 : pdText.LastIndexOf(declNode.Text, StringComparison.Ordinal);
                        if (idn != null && at >= 0)
                            pdText = pdText.Substring(0, at)
                                + new Regex($@"\b{Regex.Escape(idn.Text)}\b").Replace(declNode.Text, string.Empty, 1)
                                + pdText.Substring(at + declNode.Text.Length);
                    }
                    foreach (var fin in FindAll(pd, "field_identifier")) 
                        pdText = Regex.Replace(pdText, $@"\b{Regex.Escape(fin.Text)}\b", string.Empty);

                    // collapse whitespace
                    pdText = Regex.Replace(pdText, @"\s+", " ").Trim();

                    // tiny star normalization: move '*' attached to type to declarator side
                    // e.g. "int* " -> "int * ", "const char *" -> "const char *"
                    pdText = Regex.Replace(pdText, @"\s*(\*|\[)", " $1").Trim();
                    pdText = pdText.Trim().TrimEnd(',');

                    parts.Add(pdText);
                }

                // Falls back to void when every part came out blank.
                parameters = string.Join(", ", parts);
                if (string.IsNullOrWhiteSpace(parameters)) 
                    parameters = "void";
            }

            // Build prototype ALWAYS as ReturnType Name(params);
            prototypes.Add($"{returnType} {nameNode}({parameters});");

            // Since bodies don't include return type in this grammar,
            // just keep the full def text as-is (with braces)
            originalDefs.Add(def.Text.Trim());
        }

        // All prototypes come first, one per line, then one blank line, then the definitions
        // separated by single blank lines. The final TrimEnd removes the last newline.
        var sb = new StringBuilder();

        foreach (var p in prototypes)
            sb.AppendLine(p);

        if (prototypes.Count > 0)
            sb.AppendLine();

        for (int i = 0; i < originalDefs.Count; i++)
        {
            sb.AppendLine(originalDefs[i]);
            if (i < originalDefs.Count - 1) 
                sb.AppendLine();
        }

        return sb.ToString().TrimEnd();
    }


    // extract what I think is return type from function definition
    private static string? GetSpecTextByPrefix(Node def, Node funcDecl)
    {
        // Finds the declarator text inside the definition and returns what precedes it with
        // whitespace collapsed. In "static  int foo(int a) {…}" the declarator starts at index 12,
        // which gives "static int". An index of 0 or -1 gives null.
        var defText = def.Text;
        var fdText = funcDecl.Text;

        int idx = defText.IndexOf(fdText, StringComparison.Ordinal);
        if (idx <= 0) 
            return null;

        var prefix = defText.Substring(0, idx);
        prefix = Regex.Replace(prefix, @"\s+", " ").Trim();

        // don’t invent typedef types; just return what’s before (usually just return type)
        return string.IsNullOrWhiteSpace(prefix) ? null : prefix;
    }

    /// <summary>
    /// A preorder search that includes the start node. Named children are tried before the full
    /// child list, so an anonymous match is found only after every named subtree has failed.
    /// </summary>
    private static Node? FindFirst(Node n, string type)
    {
        if (n.Type == type) 
            return n;
        foreach (var ch in n.NamedChildren)
        {
            var f = FindFirst(ch, type);
            if (f != null)
                return f;
        }
        foreach (var ch in n.Children)
        {
            var f = FindFirst(ch, type);
            if (f != null) 
                return f;
        }
        return null;
    }

    /// <summary>
    /// A lazy stack walk that includes the start node. Children are pushed in order and popped in
    /// reverse, so matches do not come out in source order.
    /// </summary>
    private static IEnumerable<Node> FindAll(Node n, string type)
    {
        var stack = new Stack<Node>();
        stack.Push(n);
        while (stack.Count > 0)
        {
            var cur = stack.Pop();
            if (cur.Type == type) yield return cur;
            foreach (var ch in cur.Children)
                stack.Push(ch);
        }
    }

    // Recursively get identifier from any "*_declarator"
    private static string? NameFromDeclarator(Node n)
    {
        // The first child found in Prefer decides the result alone: if it yields null, the
        // fallback scan is not tried. For "*arr[3]" the pointer wrapper leads to the array
        // wrapper, whose fallback scan reaches arr before the size.
        if (n.Type == "identifier" || n.Type == "field_identifier")
            return n.Text;

        // First try the wrappers we expect
        foreach (var child in n.NamedChildren)
        {
            if (Prefer.Contains(child.Type))
                return NameFromDeclarator(child);
        }

        // Fallback: scan children but SKIP bodies/param lists/attrs
        foreach (var child in n.NamedChildren)
        {
            if (Skip.Contains(child.Type)) continue;
            var nm = NameFromDeclarator(child);
            if (nm != null) 
                return nm;
        }

        return null;
    }
}
