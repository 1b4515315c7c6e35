/*
 * Function holds per-function editor state, while the static Data class holds process-wide tables
 * shared by the editor. Data creates each table, the language and the compilation unit lazily on
 * first read. AddSystemFunc puts each declaration into both SysFunctions and
 * CompilationUnit.Functions, and ClearSystemFunc empties both together.
 * CplLexicalParser.ParseIdentifier checks the keys of SysFunctions and Constants to tag words as
 * System or Constant tokens. Names registered here therefore change how later text is tokenized.
 */
using System;
using System.Collections.Generic;
using ActiproSoftware.SyntaxEditor;
using MideTo.CplAddon;
using MideTo.CplAddon.Ast;

namespace MideTo
{
    /// <summary>
    /// Represents a set of data for a function.
    /// </summary>
    class Function
    {
        /// <summary>
        /// Gets the function Name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Gets the function Parameters
        /// </summary>
        public String Parameters { get; set; }

        ///Editor object per function.
        public Document Document { get; set; }
        
        ///Remember Scroll position.
        public int FirstVisibleDisplayLineIndex { get; set; }
        /// <summary>
        /// Horizontal scroll offset paired with FirstVisibleDisplayLineIndex; the constructor below
        /// sets both to 0.
        /// </summary>
        public int FirstVisibleX { get; set; }
        
        public Function()
        {
            FirstVisibleDisplayLineIndex = 0;
            FirstVisibleX = 0;
        }
    }

    class Data
    {
        /// <summary>
        /// Shared by every caller through the static properties below; none of these is created
        /// until first read.
        /// </summary>
        static CplSyntaxLanguage _language;
        static CompilationUnit _compilationUnit;

        /// <summary>
        /// Keyed by exact function name; ContainsKey lookups here are case-sensitive.
        /// </summary>
        static Dictionary<String, FunctionDeclaration> _sysFunctions;
        /// <summary>
        /// The group maps store each prefix as both key and value; in this class they serve only to
        /// reject duplicates.
        /// </summary>
        static Dictionary<String, String> _sysFunctionGroups;

        /// <summary>
        /// Constant names map to themselves; only the keys are consulted by the lexer.
        /// </summary>
        static Dictionary<String, String> _constants;
        static Dictionary<String, String> _constantGroups;


        public static CplSyntaxLanguage Language
        {
            get
            {
                if (_language == null)
                {
                    _language = new CplSyntaxLanguage();
                }
                return _language;
            }
        }
        
        public static CompilationUnit CompilationUnit
        {
            get
            {
                if (_compilationUnit == null)
                {
                    _compilationUnit = new CompilationUnit();
                }
                return _compilationUnit;
            }
        }

        public static Dictionary<String, String> SysFunctionGroups
        {
            get
            {
                if (_sysFunctionGroups == null)
                {
                    _sysFunctionGroups = new Dictionary<string, string>();
                }
                return _sysFunctionGroups;
            }

        }

        public static Dictionary<String, FunctionDeclaration> SysFunctions
        {
            get
            {
                if (_sysFunctions == null)
                {
                    _sysFunctions = new Dictionary<string, FunctionDeclaration>();
                }
                return _sysFunctions;
            }

        }


        public static Dictionary<String, String> Constants
        {
            get
            {
                if (_constants == null)
                {
                    _constants = new Dictionary<string, string>();
                }
                return _constants;
            }

        }

        public static Dictionary<String, String> ConstantGroups
        {
            get
            {
                if (_constantGroups == null)
                {
                    _constantGroups = new Dictionary<string, string>();
                }
                return _constantGroups;
            }

        }

        /// <summary>
        /// Returns false and changes nothing when the name is already registered; the other Add
        /// methods follow the same rule.
        /// </summary>
        public static bool AddConstant(String name)
        {
            if (Constants.ContainsKey(name))
                return false;
            else
                Constants[name] = name;
            return true;
        }

        public static bool AddConstantGroup(String prefix)
        {
            if (ConstantGroups.ContainsKey(prefix))
                return false;
            else
                ConstantGroups.Add(prefix, prefix);
            return true;
        }

        /// <summary>
        /// Builds a FunctionDeclaration from a comma-separated parameter string. Each piece is
        /// trimmed and empty pieces are dropped, so "a, b,,c " yields parameters a, b and c, while
        /// a null or empty string yields none. A duplicate name returns false before either
        /// collection is touched.
        /// </summary>
        public static bool AddSystemFunc(String name, String paras, String description)
        {
            if (SysFunctions.ContainsKey(name))
                return false;
            else
            {
                FunctionDeclaration func_d = new FunctionDeclaration();
                func_d.Name = new Identifier(name);

                if (!string.IsNullOrEmpty(paras))
                {
                    // A parentless scratch list; its items are copied into the declaration's
                    // Parameters slot in one AddRange.
                    AstNodeList paralist = new AstNodeList(null);
                    foreach (String para in paras.Split(','))
                    {
                        String trimmedPara = para.Trim();
                        if (!string.IsNullOrEmpty(trimmedPara))
                        {
                            paralist.Add(new Identifier(trimmedPara));
                        }
                    }
                    if (paralist.Count > 0)
                    {
                        func_d.Parameters.AddRange(paralist.ToArray());
                    }
                }
                SysFunctions.Add(name, func_d);
                CompilationUnit.Functions.Add(func_d);
            }
            return true;
        }

        public static bool AddSystemFuncGroup(String prefix)
        {
            if (SysFunctionGroups.ContainsKey(prefix))
                return false;
            else
                SysFunctionGroups.Add(prefix, prefix);
            return true;
        }

        /// <summary>
        /// Clears both collections that AddSystemFunc fills, so they stay in step. Groups are
        /// cleared separately by ClearSystemFuncGroup.
        /// </summary>
        public static bool ClearSystemFunc()
        {
            SysFunctions.Clear();
            CompilationUnit.Functions.Clear();
            return true;
        }

        public static bool ClearSystemFuncGroup()
        {
            SysFunctionGroups.Clear();
            return true;
        }

    }
}
