using System;
using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a return statement.
    /// </summary>
    /// <example><c>RETURN</c>&lt;expression&gt;&#63;</example>
    internal class ReturnStatement : Statement
    {
        /// <summary>
        /// The expression occupies context slot 5, which is the first slot after the statement
        /// base.
        /// </summary>
        public const byte ExpressionContextID = Statement.StatementContextIDBase;
        /// <summary>
        /// Value 6 is the first slot free for subclasses, one past the expression slot.
        /// </summary>
        protected const byte ReturnStatementContextIDBase = Statement.StatementContextIDBase + 1;

        /// <summary>
        /// Chains to the range constructor first, so the range is set before the expression becomes
        /// a child.
        /// </summary>
        public ReturnStatement(Expression expression, TextRange textRange) : this(textRange)
        {
            this.Expression = expression;
        }

        // Class constructors.
        public ReturnStatement() { }
        public ReturnStatement(TextRange textRange) : base(textRange) { }

        //
        // Public members
        //

        /// <summary>
        /// Determines whether this node can perform an "accept" action.
        /// </summary>
        /// <param name="visitor">An <see cref="AstVisitor"/>.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // OnVisited runs even when OnVisiting declines, so each visit call is paired with
            // exactly one visited call.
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
            get { return SimpleNodeType.ReturnStatement; }
        }

        /// <summary>
        /// Gets or sets the Expression for this node.
        /// </summary>
        public Expression Expression
        {
            // This uses slot 5, the same value as ExpressionContextID. The as-cast yields null
            // rather than throwing if that slot holds something other than an Expression.
            get { return this.GetChildNode(Statement.StatementContextIDBase) as Expression; }
            set { this.ChildNodes.Replace(value, Statement.StatementContextIDBase); }
        }

        /// <summary>
        /// Gets text to display in any list or tree representation of the node. 
        /// (overrides AstNode)
        /// </summary>
        public override string DisplayText
        {
            get { return "Return"; }
        }
    }
}
