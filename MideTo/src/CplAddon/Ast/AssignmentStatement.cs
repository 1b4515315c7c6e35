using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents an assignment or compound assignment statement.
    /// </summary>
    /// <example>&lt;name&gt; <c>=</c>|<c>+=</c>|... &lt;expression&gt;<c>;</c></example>
    internal class AssignmentStatement : Statement
    {
        /// <summary>
        /// Context slot of the assigned name.
        /// </summary>
        public const byte VariableContextID = Statement.StatementContextIDBase;
        /// <summary>
        /// Context slot of the assigned value.
        /// </summary>
        public const byte ExpressionContextID = Statement.StatementContextIDBase + 1;

        public AssignmentStatement(SimpleName variable, OperatorType operatorType, Expression expression, TextRange textRange) : base(textRange)
        {
            this.Variable = variable;
            this.OperatorType = operatorType;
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
            get { return SimpleNodeType.AssignmentStatement; }
        }

        /// <summary>
        /// Gets or sets the Variable of this node.
        /// </summary>
        public SimpleName Variable
        {
            get { return this.GetChildNode(VariableContextID) as SimpleName; }
            set { this.ChildNodes.Replace(value, VariableContextID); }
        }

        /// <summary>
        /// Gets or sets the Expression of this node.
        /// </summary>
        public Expression Expression
        {
            get { return this.GetChildNode(ExpressionContextID) as Expression; }
            set { this.ChildNodes.Replace(value, ExpressionContextID); }
        }

        /// <summary>
        /// Gets or sets the operator of a compound assignment; None for a plain <c>=</c>.
        /// </summary>
        public OperatorType OperatorType { get; set; }
    }
}
