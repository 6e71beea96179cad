// Stand-in for the Tree-sitter binding and its C grammar (namespace TreeSitter), written for this
// project from its one caller, CDeclNameExtractorTs. No native library: a small managed parser
// builds a syntax tree of C declarations and function definitions with the node type names of the
// C grammar (declaration, init_declarator, pointer_/array_/function_/parenthesized_declarator,
// parameter_list, parameter_declaration, function_definition, compound_statement, identifier,
// primitive_type, ...), and Query runs patterns of the forms "(type) @cap" and
// "(type field: (_) @cap)". Preprocessor lines and comments are skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TreeSitter
{
    public class Language
    {
        public Language(string name)
        {
            if (!string.Equals(name, "C", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Only the C grammar is available: " + name);
            Name = name;
        }
        public string Name { get; }
    }

    public class Node
    {
        private readonly string _Source;
        internal readonly List<Node> _Children = new List<Node>();

        internal Node(string type, bool isNamed, string source, int start, int end)
        {
            Type = type; IsNamed = isNamed; _Source = source; StartByte = start; EndByte = end;
        }

        public string Type { get; }
        public bool IsNamed { get; }
        /// <summary>
        /// StartByte and EndByte here are char indices into the source string, and Text cuts by
        /// them; Tree-sitter reports byte offsets into the encoded text, which differ from char
        /// indices once the source holds non-ASCII characters.
        /// </summary>
        public int StartByte { get; internal set; }
        public int EndByte { get; internal set; }
        /// <summary>The field under which the parent holds this node (declarator, body, value, ...), or null.</summary>
        public string FieldName { get; internal set; }
        public string Text => _Source.Substring(StartByte, EndByte - StartByte);
        public IReadOnlyList<Node> Children => _Children;
        public IReadOnlyList<Node> NamedChildren => _Children.Where(c => c.IsNamed).ToList();

        internal Node Add(Node child, string field = null)
        {
            if (child == null) return this;
            child.FieldName = field ?? child.FieldName;
            if (_Children.Count == 0 || child.StartByte < StartByte) StartByte = Math.Min(StartByte, child.StartByte);
            EndByte = Math.Max(EndByte, child.EndByte);
            _Children.Add(child);
            return this;
        }
    }

    public class Tree
    {
        internal Tree(Node root) { RootNode = root; }
        public Node RootNode { get; }
    }

    public class QueryCapture
    {
        internal QueryCapture(string name, Node node) { Name = name; Node = node; }
        public string Name { get; }
        public Node Node { get; }
    }

    public class QueryResult
    {
        internal QueryResult(List<QueryCapture> captures) { Captures = captures; }
        public IReadOnlyList<QueryCapture> Captures { get; }
    }

    /// <summary>One pattern: "(type) @cap", "(type field: (_) @cap)" or "(type field: (child) @cap)".</summary>
    public class Query
    {
        private static readonly Regex WholeRx = new Regex(@"^\(\s*(\w+)\s*\)\s*@(\w+)$");
        private static readonly Regex FieldRx = new Regex(@"^\(\s*(\w+)\s+(\w+)\s*:\s*\(\s*(\w+)\s*\)\s*@(\w+)\s*\)$");
        private readonly string _Type, _Field, _ChildType, _Capture;

        public Query(Language language, string source)
        {
            string q = source.Trim();
            Match m;
            if ((m = WholeRx.Match(q)).Success)
            {
                _Type = m.Groups[1].Value; _Capture = m.Groups[2].Value;
            }
            else if ((m = FieldRx.Match(q)).Success)
            {
                _Type = m.Groups[1].Value; _Field = m.Groups[2].Value; _ChildType = m.Groups[3].Value; _Capture = m.Groups[4].Value;
            }
            else
                throw new ArgumentException("Unsupported query: " + source);
        }

        public QueryResult Execute(Node root)
        {
            var captures = new List<QueryCapture>();
            Visit(root, captures);
            return new QueryResult(captures);
        }

        private void Visit(Node n, List<QueryCapture> captures)
        {
            if (n.Type == _Type)
            {
                if (_Field == null)
                    captures.Add(new QueryCapture(_Capture, n));
                else
                    foreach (var c in n.Children)
                        if (c.FieldName == _Field && c.IsNamed && (_ChildType == "_" || c.Type == _ChildType))
                            captures.Add(new QueryCapture(_Capture, c));
            }
            foreach (var c in n.Children)
                Visit(c, captures);
        }
    }

    public class Parser
    {
        /// <summary>
        /// typedef is taken as a storage class, so a typedef comes out as a declaration node; the
        /// Tree-sitter C grammar gives it a type_definition node instead.
        /// </summary>
        private static readonly HashSet<string> Storage = new HashSet<string> { "static", "extern", "auto", "register", "inline", "typedef", "__inline" };
        private static readonly HashSet<string> Qualifiers = new HashSet<string> { "const", "volatile", "restrict", "__restrict" };
        private static readonly HashSet<string> Sized = new HashSet<string> { "signed", "unsigned", "long", "short" };
        private static readonly HashSet<string> Primitive = new HashSet<string> { "void", "char", "int", "float", "double", "bool", "_Bool",
            "int8_t", "int16_t", "int32_t", "int64_t", "uint8_t", "uint16_t", "uint32_t", "uint64_t", "size_t", "ssize_t", "intptr_t", "uintptr_t" };
        private static readonly HashSet<string> Keywords = new HashSet<string> { "if", "else", "while", "for", "do", "switch", "case", "default",
            "return", "break", "continue", "goto", "sizeof", "struct", "union", "enum" };

        private readonly Language _Language;
        private string _Src;
        private List<Node> _Tok;
        private int _Pos;

        public Parser(Language language) { _Language = language; }

        public Tree Parse(string source)
        {
            _Src = source ?? string.Empty;
            _Tok = Tokenize(_Src);
            _Pos = 0;
            var root = new Node("translation_unit", true, _Src, 0, _Src.Length);
            while (!AtEnd)
            {
                int before = _Pos;
                root.Add(ParseItem(topLevel: true));
                // A token that no rule consumes is dropped without a trace; Tree-sitter would keep
                // it in an ERROR node and mark the tree as having an error.
                if (_Pos == before) _Pos++;
            }
            root.StartByte = 0; root.EndByte = _Src.Length;
            return new Tree(root);
        }

        private bool AtEnd => _Pos >= _Tok.Count;
        private Node Peek(int k = 0) => _Pos + k < _Tok.Count ? _Tok[_Pos + k] : null;
        private bool Is(string text, int k = 0) => Peek(k)?.Text == text;
        private Node Take() => _Tok[_Pos++];
        private Node New(string type) => new Node(type, true, _Src, Peek()?.StartByte ?? _Src.Length, Peek()?.StartByte ?? _Src.Length);

        private static List<Node> Tokenize(string s)
        {
            var list = new List<Node>();
            int i = 0;
            bool lineStart = true;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\n') { lineStart = true; i++; continue; }
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '/' && i + 1 < s.Length && s[i + 1] == '/') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? s.Length : e + 2; continue;
                }
                // Comments and preprocessor lines leave no node at all; the Tree-sitter C grammar
                // keeps them as comment and preproc_* nodes, and code inside #if or #ifdef blocks
                // sits beneath those nodes there.
                if (c == '#' && lineStart)
                {
                    while (i < s.Length && s[i] != '\n') { if (s[i] == '\\' && i + 1 < s.Length && s[i + 1] == '\n') i++; i++; }
                    continue;
                }
                lineStart = false;
                int start = i;
                if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    list.Add(new Node("identifier", true, s, start, i));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Node("number_literal", true, s, start, i));
                }
                else if (c == '"' || c == '\'')
                {
                    i++;
                    while (i < s.Length && s[i] != c) { if (s[i] == '\\') i++; i++; }
                    i = Math.Min(i + 1, s.Length);
                    list.Add(new Node(c == '"' ? "string_literal" : "char_literal", true, s, start, i));
                }
                else if (c == '.' && i + 2 < s.Length && s[i + 1] == '.' && s[i + 2] == '.')
                {
                    i += 3;
                    list.Add(new Node("...", false, s, start, i));
                }
                else
                {
                    // Each other character is its own unnamed token, so operators such as ==, ->
                    // or += become two nodes here, where Tree-sitter has one anonymous node for
                    // the whole operator.
                    i++;
                    list.Add(new Node(c.ToString(), false, s, start, i));
                }
            }
            return list;
        }

        private Node ParseItem(bool topLevel)
        {
            var t = Peek();
            if (t.Text == ";") return Take();
            if (!topLevel)
            {
                if (t.Text == "{") return ParseCompound();
                if (t.Type == "identifier" && Keywords.Contains(t.Text) && t.Text != "struct" && t.Text != "union" && t.Text != "enum")
                    return ParseControl();
            }
            if (StartsDeclaration())
                return ParseDeclarationOrDefinition();
            return ParseExpressionStatement();
        }

        private bool StartsDeclaration()
        {
            var t = Peek();
            if (t.Type != "identifier") return false;
            if (Storage.Contains(t.Text) || Qualifiers.Contains(t.Text) || Sized.Contains(t.Text) || Primitive.Contains(t.Text)
                || t.Text == "struct" || t.Text == "union" || t.Text == "enum")
                return true;
            if (Keywords.Contains(t.Text)) return false;
            // A user type name: "T x", "T *x"
            var n = Peek(1);
            if (n == null) return false;
            if (n.Type == "identifier" && !Keywords.Contains(n.Text)) return true;
            if (n.Text == "*")
            {
                int k = 1;
                while (Is("*", k)) k++;
                return Peek(k)?.Type == "identifier";
            }
            return false;
        }

        private List<Node> ParseSpecifiers()
        {
            var specs = new List<Node>();
            bool haveType = false;
            while (!AtEnd && Peek().Type == "identifier")
            {
                string w = Peek().Text;
                if (Storage.Contains(w)) specs.Add(Retype(Take(), "storage_class_specifier"));
                else if (Qualifiers.Contains(w)) specs.Add(Retype(Take(), "type_qualifier"));
                else if (Sized.Contains(w))
                {
                    var sized = New("sized_type_specifier");
                    while (!AtEnd && (Sized.Contains(Peek().Text))) sized.Add(Retype(Take(), Peek(-1).Text, false));
                    if (!AtEnd && Primitive.Contains(Peek().Text)) sized.Add(Retype(Take(), "primitive_type"), "type");
                    specs.Add(sized); haveType = true;
                }
                else if (Primitive.Contains(w) && !haveType) { specs.Add(Retype(Take(), "primitive_type")); haveType = true; }
                else if ((w == "struct" || w == "union" || w == "enum") && !haveType)
                {
                    var spec = New(w + "_specifier");
                    spec.Add(Retype(Take(), w, false));
                    if (!AtEnd && Peek().Type == "identifier") spec.Add(Retype(Take(), "type_identifier"), "name");
                    // The body holds its raw tokens only; the Tree-sitter grammar parses
                    // field_declaration and enumerator nodes inside it, so a query for struct
                    // members or enumerators finds nothing in this stub.
                    if (Is("{")) spec.Add(ParseBalanced(w == "enum" ? "enumerator_list" : "field_declaration_list", "{", "}"), "body");
                    specs.Add(spec); haveType = true;
                }
                else if (!haveType && !Keywords.Contains(w) && (Peek(1)?.Type == "identifier" || Is("*", 1) || Is(")", 1) || Is(",", 1) || Is("[", 1)))
                {
                    specs.Add(Retype(Take(), "type_identifier")); haveType = true;
                }
                else break;
            }
            return specs;
        }

        private Node Retype(Node tok, string type, bool named = true)
        {
            return new Node(type, named, _Src, tok.StartByte, tok.EndByte);
        }

        private Node ParseDeclarationOrDefinition()
        {
            var node = New("declaration");
            foreach (var s in ParseSpecifiers()) node.Add(s, s.IsNamed ? "type" : null);
            if (!AtEnd && Is(";")) return node.Add(Take());
            var d = ParseDeclarator(abstractAllowed: false);
            if (d != null && Is("{"))
            {
                var def = new Node("function_definition", true, _Src, node.StartByte, node.EndByte);
                foreach (var c in node._Children) def.Add(c);
                def.Add(d, "declarator");
                def.Add(ParseCompound(), "body");
                return def;
            }
            while (d != null)
            {
                if (Is("="))
                {
                    var init = new Node("init_declarator", true, _Src, d.StartByte, d.EndByte);
                    init.Add(d, "declarator");
                    init.Add(Take());
                    init.Add(ParseExpression(stopAtComma: true), "value");
                    d = init;
                }
                node.Add(d, "declarator");
                if (!Is(",")) break;
                node.Add(Take());
                d = ParseDeclarator(abstractAllowed: false);
            }
            if (Is(";")) node.Add(Take());
            else SkipTo(node, ";");
            return node;
        }

        private Node ParseDeclarator(bool abstractAllowed)
        {
            if (AtEnd) return null;
            if (Is("*"))
            {
                var p = New(abstractAllowed ? "abstract_pointer_declarator" : "pointer_declarator");
                p.Add(Take());
                while (!AtEnd && Qualifiers.Contains(Peek().Text)) p.Add(Retype(Take(), "type_qualifier"));
                var inner = ParseDeclarator(abstractAllowed);
                if (inner != null && inner.Type != "abstract_pointer_declarator" && p.Type == "abstract_pointer_declarator" && ContainsIdentifier(inner))
                    p = Rename(p, "pointer_declarator");
                return p.Add(inner, "declarator");
            }
            Node d = null;
            if (Peek().Type == "identifier" && !Keywords.Contains(Peek().Text))
                d = Take();
            else if (Is("(") && !abstractAllowed)
            {
                d = New("parenthesized_declarator");
                d.Add(Take());
                d.Add(ParseDeclarator(false));
                if (Is(")")) d.Add(Take());
            }
            else if (!abstractAllowed)
                return null;
            while (!AtEnd && (Is("[") || (Is("(") && d != null)))
            {
                if (Is("["))
                {
                    var a = New(d != null ? "array_declarator" : "abstract_array_declarator");
                    if (d != null) a.Add(d, "declarator");
                    a.Add(Take());
                    if (!Is("]")) a.Add(ParseExpression(stopAtComma: false, close: "]"), "size");
                    if (Is("]")) a.Add(Take());
                    d = a;
                }
                else
                {
                    var f = new Node("function_declarator", true, _Src, d.StartByte, d.EndByte);
                    f.Add(d, "declarator");
                    f.Add(ParseParameters(), "parameters");
                    d = f;
                }
            }
            return d;
        }

        private static bool ContainsIdentifier(Node n) => n.Type == "identifier" || n.Children.Any(ContainsIdentifier);

        private Node Rename(Node n, string type)
        {
            var r = new Node(type, true, _Src, n.StartByte, n.EndByte);
            foreach (var c in n._Children) r.Add(c);
            return r;
        }

        private Node ParseParameters()
        {
            var list = New("parameter_list");
            list.Add(Take()); // (
            while (!AtEnd && !Is(")"))
            {
                if (Is(",")) { list.Add(Take()); continue; }
                if (Is("...")) { list.Add(Retype(Take(), "variadic_parameter")); continue; }
                var pd = New("parameter_declaration");
                int before = _Pos;
                foreach (var s in ParseSpecifiers()) pd.Add(s, s.IsNamed ? "type" : null);
                if (!AtEnd && !Is(",") && !Is(")"))
                    pd.Add(ParseDeclarator(abstractAllowed: true), "declarator");
                if (_Pos == before) pd.Add(Take());
                list.Add(pd);
            }
            if (Is(")")) list.Add(Take());
            return list;
        }

        /// <summary>Tokens up to a ',' (when asked), ';' or the closing bracket at depth 0.</summary>
        private Node ParseExpression(bool stopAtComma, string close = ")")
        {
            int depth = 0;
            var tokens = new List<Node>();
            while (!AtEnd)
            {
                string t = Peek().Text;
                if (depth == 0 && (t == ";" || (stopAtComma && t == ",") || t == close || t == "}" && close != "}")) break;
                if (t == "(" || t == "[" || t == "{") depth++;
                if (t == ")" || t == "]" || t == "}") depth--;
                tokens.Add(Take());
            }
            if (tokens.Count == 1) return tokens[0];
            // Several tokens become one flat node typed expression, or initializer_list when they
            // open with a brace, holding the tokens directly; the Tree-sitter C grammar builds
            // typed nodes such as binary_expression or call_expression and has no concrete
            // expression node.
            var e = new Node(tokens.Count > 0 && tokens[0].Text == "{" ? "initializer_list" : "expression", true, _Src,
                tokens.Count > 0 ? tokens[0].StartByte : Peek()?.StartByte ?? _Src.Length, 0);
            foreach (var t in tokens) e.Add(t);
            return e;
        }

        private Node ParseExpressionStatement()
        {
            var st = New("expression_statement");
            st.Add(ParseExpression(stopAtComma: false, close: "}"));
            if (Is(";")) st.Add(Take());
            return st;
        }

        private Node ParseBalanced(string type, string open, string close)
        {
            var n = New(type);
            int depth = 0;
            do
            {
                var t = Take();
                if (t.Text == open) depth++;
                else if (t.Text == close) depth--;
                n.Add(t);
            } while (!AtEnd && depth > 0);
            return n;
        }

        private Node ParseCompound()
        {
            var block = New("compound_statement");
            block.Add(Take()); // {
            while (!AtEnd && !Is("}"))
            {
                int before = _Pos;
                block.Add(ParseItem(topLevel: false));
                if (_Pos == before) block.Add(Take());
            }
            if (Is("}")) block.Add(Take());
            return block;
        }

        /// <summary>if/while/for/switch/do/return/case/...: the keyword, a parenthesised head, then a statement.</summary>
        private Node ParseControl()
        {
            string kw = Peek().Text;
            var st = New(kw + "_statement");
            st.Add(Retype(Take(), kw, false));
            switch (kw)
            {
                case "if": case "while": case "for": case "switch":
                    if (Is("(")) st.Add(ParseBalanced("parenthesized_expression", "(", ")"), "condition");
                    if (!AtEnd) st.Add(ParseItem(false), "body");
                    if (kw == "if" && Is("else")) { st.Add(Retype(Take(), "else", false)); if (!AtEnd) st.Add(ParseItem(false), "alternative"); }
                    break;
                case "do":
                    if (!AtEnd) st.Add(ParseItem(false), "body");
                    if (Is("while")) { st.Add(Retype(Take(), "while", false)); if (Is("(")) st.Add(ParseBalanced("parenthesized_expression", "(", ")")); }
                    if (Is(";")) st.Add(Take());
                    break;
                case "case": case "default":
                    // A case or default label takes only the tokens up to its colon; in the
                    // Tree-sitter grammar the case_statement also contains the statements that
                    // follow it.
                    SkipTo(st, ":");
                    break;
                default:
                    if (!Is(";")) st.Add(ParseExpression(stopAtComma: false, close: "}"));
                    if (Is(";")) st.Add(Take());
                    break;
            }
            return st;
        }

        private void SkipTo(Node n, string text)
        {
            while (!AtEnd && !Is(text) && !Is("}")) n.Add(Take());
            if (Is(text)) n.Add(Take());
        }
    }
}
