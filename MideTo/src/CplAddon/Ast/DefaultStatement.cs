using System;
using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a default statement.
    /// </summary>
    /// <example>
    /// <c>DEFAULT</c> [&lt;expression&gt;]<c>DO</c> &lt;block statement&gt;<c>END</c>
    /// </example>
    internal class DefaultStatement : BlockStatement, ICollapsibleNode, IOutliningNodeParseData
    {
        /// <summary>
        /// Value 6, after the slot (5) that the inherited Statements list reads.
        /// </summary>
        public const byte ExpressionContextID = DefaultStatementContextIDBase;
        /// <summary>
        /// Value 6, the first slot free after the block's statements; it holds the expression.
        /// </summary>
        protected const byte DefaultStatementContextIDBase = BlockStatement.BlockStatementContextIDBase;

        /// <summary>
        /// Chains to the range constructor first, so the range is set before the expression is
        /// attached.
        /// </summary>
        public DefaultStatement(Expression expression, TextRange textRange) : this(textRange)
        {
            this.Expression = expression;
        }

        // Class constructors.
        public DefaultStatement() { }
        public DefaultStatement(TextRange textRange) : base(textRange) { }

        //
        // Public members
        //

        /// <summary>
        /// Determines whether this node can perform an "accept" action.
        /// </summary>
        /// <param name="visitor">An <see cref="AstVisitor"/>.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // OnVisited runs even when OnVisiting returns false, keeping the visitor's calls
            // paired.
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
            get { return SimpleNodeType.DefaultStatement; }
        }
        /// <summary>
        /// Gets or sets the Expression for this node.
        /// </summary>
        public Expression Expression
        {
            // The as-cast yields null if slot 6 holds a node that is not an Expression.
            get { return this.GetChildNode(DefaultStatement.ExpressionContextID) as Expression; }
            set { this.ChildNodes.Replace(value, DefaultStatement.ExpressionContextID); }
        }

        /// <summary>
        /// Gets text to display in any list or tree representation of the node. 
        /// (overrides AstNode)
        /// </summary>
        public override string DisplayText
        {
            get { return "Default"; }
        }

        /// <summary>
        /// Gets a value indicating whether the node should support outlining/collapsibility.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the node should support outlining/collapsibility; otherwise, <b>
        /// false</b>.
        /// </returns>
        public bool IsCollapsible
        {
            // Every default node gets an outlining region, whatever its contents.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the outlining indicator is visible.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the outlining indicator is currently visible; otherwise, <b>false
        /// </b>.
        /// </returns>
        public bool IndicatorVisible
        {
            // The collapse indicator is shown for every default node.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the node specifies a language transition.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the node specifies a language transition; otherwise, <b>false</b>.
        /// </returns>
        public bool IsLanguageTransition
        {
            // Outlining treats the region as staying within the same language.
            get { return false; }
        }
    }
}
