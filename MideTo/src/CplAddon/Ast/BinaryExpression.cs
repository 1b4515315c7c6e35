using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a binary expression.
    /// </summary>
    /// <example>&lt;expression&gt; &lt;operator&gt; &lt;expression&gt;</example>
    internal class BinaryExpression : Expression
    {
        /// <summary>
        /// Context slot of the left operand.
        /// </summary>
        public const byte LeftExpressionContextID = Expression.ExpressionContextIDBase;
        /// <summary>
        /// Context slot of the right operand.
        /// </summary>
        public const byte RightExpressionContextID = Expression.ExpressionContextIDBase + 1;

        public BinaryExpression(OperatorType operatorType, Expression leftExpression, Expression rightExpression, TextRange textRange) : base(textRange)
        {
            this.OperatorType = operatorType;
            this.LeftExpression = leftExpression;
            this.RightExpression = rightExpression;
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
            get { return SimpleNodeType.BinaryExpression; }
        }

        /// <summary>
        /// Gets or sets the LeftExpression of this node.
        /// </summary>
        public Expression LeftExpression
        {
            get { return this.GetChildNode(LeftExpressionContextID) as Expression; }
            set { this.ChildNodes.Replace(value, LeftExpressionContextID); }
        }

        /// <summary>
        /// Gets or sets the RightExpression of this node.
        /// </summary>
        public Expression RightExpression
        {
            get { return this.GetChildNode(RightExpressionContextID) as Expression; }
            set { this.ChildNodes.Replace(value, RightExpressionContextID); }
        }

        /// <summary>
        /// Gets or sets the operator of this node.
        /// </summary>
        public OperatorType OperatorType { get; set; }
    }
}
