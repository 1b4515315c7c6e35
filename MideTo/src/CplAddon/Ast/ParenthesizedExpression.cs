using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a parenthesized expression.
    /// </summary>
    /// <example><c>(</c>&lt;expression&gt;<c>)</c></example>
    internal class ParenthesizedExpression : Expression
    {
        /// <summary>
        /// Context slot of the inner expression.
        /// </summary>
        public const byte ExpressionContextID = Expression.ExpressionContextIDBase;

        public ParenthesizedExpression(Expression expression, TextRange textRange) : base(textRange)
        {
            this.Expression = expression;
        }

        /// <summary>
        /// Visits the node, and its children when OnVisiting returns true.
        /// </summary>
        protected override void AcceptCore(AstVisitor visitor)
        {
            if (visitor.OnVisiting(this))
            {
                if (this.ChildNodeCount > 0)
                    this.AcceptChildren(visitor, this.ChildNodes);
            }
            visitor.OnVisited(this);
        }

        /// <summary>
        /// Gets the SimpleNodeType for the element.
        /// </summary>
        public override SimpleNodeType NodeType
        {
            get { return SimpleNodeType.ParenthesizedExpression; }
        }

        /// <summary>
        /// Gets or sets the Expression of this node.
        /// </summary>
        public Expression Expression
        {
            get { return this.GetChildNode(ExpressionContextID) as Expression; }
            set { this.ChildNodes.Replace(value, ExpressionContextID); }
        }
    }
}
