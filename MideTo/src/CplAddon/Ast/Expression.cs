using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Base class for all CPL expressions.
    /// </summary>
    internal abstract class Expression : AstNode
    {
        //
        // Note that each expression's context IDs should encapsulate their
        // node's statement list, as well as any children's context IDs.
        //
        protected const byte ExpressionContextIDBase = 5;

        // Class constructors.
        public Expression() {}
        /// <summary>
        /// Chains the source range to AstNode. NumberExpression reuses the base of 5 unchanged.
        /// </summary>
        public Expression(TextRange textRange) : base(textRange) {}
    }
}
