using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Base class for all CPL statements.
    /// </summary>
    internal abstract class Statement : AstNode
    {
        //
        // Note that each statement's context IDs should encapsulate their node's
        // statement list, as well as any children's context IDs.
        //
        protected const byte StatementContextIDBase = 5;

        // Class constructors.
        public Statement() {}
        /// <summary>
        /// Derived nodes chain here so that the parsed source range reaches AstNode.
        /// </summary>
        public Statement(TextRange textRange) : base(textRange) {} 
    }
}
