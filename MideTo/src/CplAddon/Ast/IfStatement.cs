using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents an if statement with its else and else-if parts.
    /// </summary>
    /// <example><c>if (</c>&lt;expression&gt;<c>)</c> &lt;statement&gt; [<c>else</c> ...]</example>
    internal class IfStatement : BlockStatement, ICollapsibleNode, IOutliningNodeParseData
    {
        /// <summary>
        /// Context slot of the condition; the statements stay in slot 5.
        /// </summary>
        public const byte ExpressionContextID = BlockStatement.BlockStatementContextIDBase;
        /// <summary>
        /// Context slot of the ElseStatement nodes, in order; an else-if is one with an Expression.
        /// </summary>
        public const byte ElseStatementsContextID = BlockStatement.BlockStatementContextIDBase + 1;

        public IfStatement(Expression expression, TextRange textRange) : base(textRange)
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
            get { return SimpleNodeType.IfStatement; }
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
        /// Gets the list of else statements of this node.
        /// </summary>
        public IAstNodeList ElseStatements
        {
            get { return new AstNodeListWrapper(this, ElseStatementsContextID); }
        }

        #region ICollapsibleNode Implementation

        /// <summary>
        /// Gets a value indicating if this node is collapsible.
        /// </summary>
        public bool IsCollapsible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating if this instance displays an indicator when collapsed.
        /// </summary>
        public bool IndicatorVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating if this node is a language transition point.
        /// </summary>
        public bool IsLanguageTransition
        {
            get { return false; }
        }

        #endregion
    }
}
