using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a number expression.
    /// </summary>
    /// <example>Literal 5</example>
    internal class NumberExpression : Expression
    {
        /// <summary>
        /// Reuses base 5 as is, because a number literal defines no child slots of its own.
        /// </summary>
        protected const byte NumberExpressionContextIDBase = Expression.ExpressionContextIDBase;

        /// <summary>
        /// The value is held in a field rather than a child node, so visitors do not walk into it.
        /// </summary>
        private int number;

        public NumberExpression(int number, TextRange textRange) : this(textRange)
        {
            this.number = number;
        }

        // Class constructors.
        public NumberExpression() { }
        public NumberExpression(TextRange textRange) : base(textRange) { }

        //
        // Public members
        //

        /// <summary>
        /// Determines whether this node can perform an "accept" action.
        /// </summary>
        /// <param name="visitor">An <see cref="AstVisitor"/>.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            if (visitor.OnVisiting(this))
            {
                // The count check skips AcceptChildren for a childless literal.
                if (this.ChildNodeCount > 0)
                    this.AcceptChildren(visitor, this.ChildNodes);
            }
            // OnVisited is called whether or not OnVisiting allowed the children to be visited.
            visitor.OnVisited(this);
        }

        /// <summary>
        /// Gets the SimpleNodeType for the element.
        /// </summary>
        public override SimpleNodeType NodeType
        {
            get { return SimpleNodeType.NumberExpression; }
        }

        /// <summary>
        /// Gets or sets the Number constant for this node.
        /// </summary>
        public int Number
        {
            get { return this.number; }
            set { this.number = value; }
        }

        /// <summary>
        /// Gets text to display in any list or tree representation of the node. 
        /// (overrides AstNode)
        /// </summary>
        public override string DisplayText
        {
            // Concatenation formats the int, so 42 gives "Number 42".
            get { return "Number " + this.Number; }
        }
    }
}
