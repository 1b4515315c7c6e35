using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a negative expression.
    /// </summary>
    /// <example><c>-</c>&lt;expression&gt;</example>
    internal class NegativeExpression : Expression
    {
        /// <summary>
        /// Context slot of the operand.
        /// </summary>
        public const byte ExpressionContextID = Expression.ExpressionContextIDBase;

        public NegativeExpression(Expression expression, TextRange textRange) : base(textRange)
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
            // SimpleNodeType has no unary kind; operator expressions report BinaryExpression.
            get { return SimpleNodeType.BinaryExpression; }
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
