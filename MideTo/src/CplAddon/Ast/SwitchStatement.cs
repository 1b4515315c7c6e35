using ActiproSoftware.SyntaxEditor;
using System;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a switch statement.
    /// </summary>
    [Serializable()]
    class SwitchStatement : BlockStatement, ICollapsibleNode, IOutliningNodeParseData
    {
        /// <summary>
        /// Represents the child id which holds expression contained within this instance.
        /// </summary>
        public const byte ExpressionContextID = SwitchStatementContextIDBase;

        /// <summary>
        /// Represents the base child id of this instance.
        /// </summary>
        protected const byte SwitchStatementContextIDBase = BlockStatement.BlockStatementContextIDBase;

        /// <summary>
        /// Initializes a new instance of <see cref="SwitchStatement"/> class.
        /// </summary>
        /// <param name="expression">The expression of this instance.</param>
        /// <param name="textRange">The text range of this instance.</param>
        public SwitchStatement(Expression expression, TextRange textRange)
            : this(textRange)
        {

            // Goes through the property so the expression becomes the child in the
            // ExpressionContextID slot.
            this.Expression = expression;
        }

        //Added for XML deserialization support.
        public SwitchStatement()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SwitchStatement"/> class.
        /// </summary>
        /// <param name="textRange">The text range of this instance.</param>
        public SwitchStatement(TextRange textRange)
            : base(textRange)
        {
        }

        /// <summary>
        /// Allows the visitor to visit this node.
        /// </summary>
        /// <param name="visitor">The <see cref="AstVisitor"/> instance.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // AstVisitor has no SwitchStatement overload, so this binds to the BlockStatement
            // overloads of OnVisiting and OnVisited.
            bool visitChildren = visitor.OnVisiting(this);
            // A false return from OnVisiting skips the children, but OnVisited is still called.
            if (visitChildren & (this.ChildNodeCount > 0))
            {
                this.AcceptChildren(visitor, this.ChildNodes);
            }
            visitor.OnVisited(this);
        }

        /// <summary>
        /// Gets the <see cref="SimpleNodeType"/> of this instance.
        /// </summary>
        public override SimpleNodeType NodeType
        {
            get
            {
                return SimpleNodeType.SwitchStatement;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Expression"/> of this instance.
        /// </summary>
        public Expression Expression
        {
            get
            {
                // Returns null if the slot is empty or the child there is not an Expression.
                return this.GetChildNode(SwitchStatement.ExpressionContextID) as Expression;
            }

            set
            {
                // Overwrites the existing child in the slot instead of adding a second one.
                this.ChildNodes.Replace(value, SwitchStatement.ExpressionContextID);
            }
        }

        public override string DisplayText
        {
            get
            {
                return "Switch";
            }
        }
        #region ICollapsibleNode Implementation

        /// <summary>
        /// Gets a value indicating if this node is collapsible.
        /// </summary>
        /// <remarks>This member is part of the <see cref="ICollapsibleNode"/> interface.</remarks>
        public bool IsCollapsible
        {
            get
            {
                // Switch blocks are always collapsible and show an indicator when folded.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating if this instance displays and indicator when collapsed.
        /// </summary>
        /// <remarks>This member is part of the <see cref="ICollapsibleNode"/> interface.</remarks>
        public bool IndicatorVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating if this node is a language transition point.
        /// </summary>
        /// <remarks>This member is part of the <see cref="IOutliningNodeParseData"/> interface.</remarks>
        public bool IsLanguageTransition
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
