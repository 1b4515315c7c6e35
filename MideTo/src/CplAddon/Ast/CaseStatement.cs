using ActiproSoftware.SyntaxEditor;
using System;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a case statement.
    /// </summary>
    [Serializable()]
    class CaseStatement : BlockStatement, ICollapsibleNode, IOutliningNodeParseData
    {
        /// <summary>
        /// Represents the child id which holds expression contained within this instance.
        /// </summary>
        public const byte ExpressionContextID = CaseStatementContextIDBase;

        /// <summary>
        /// Represents the base child id of this instance.
        /// </summary>
        protected const byte CaseStatementContextIDBase = BlockStatement.BlockStatementContextIDBase;

        /// <summary>
        /// Initializes a new instance of <see cref="CaseStatement"/> class.
        /// </summary>
        /// <param name="expression">The expression of this instance.</param>
        /// <param name="textRange">The text range of this instance.</param>
        public CaseStatement(Expression expression, TextRange textRange)
            : this(textRange)
        {

            // Set through the property so the case expression is held as a child node in slot
            // ExpressionContextID.
            this.Expression = expression;
        }

        //Added for XML deserialization support.
        public CaseStatement()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="CaseStatement"/> class.
        /// </summary>
        /// <param name="textRange">The text range of this instance.</param>
        public CaseStatement(TextRange textRange)
            : base(textRange)
        {
        }

        /// <summary>
        /// Allows the visitor to visit this node.
        /// </summary>
        /// <param name="visitor">The <see cref="AstVisitor"/> instance.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // AstVisitor has no CaseStatement overload, so this binds to
            // OnVisiting(BlockStatement) and OnVisited(BlockStatement).
            bool visitChildren = visitor.OnVisiting(this);
            // The visitor's OnVisiting result decides whether children are walked. OnVisited
            // follows regardless.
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
                return SimpleNodeType.CaseStatement;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Expression"/> of this instance.
        /// </summary>
        public Expression Expression
        {
            get
            {
                // Null when nothing is stored in the slot or the stored node is not an Expression.
                return this.GetChildNode(CaseStatement.ExpressionContextID) as Expression;
            }

            set
            {
                // Replaces the child in the expression slot, keeping one expression per case.
                this.ChildNodes.Replace(value, CaseStatement.ExpressionContextID);
            }
        }

        public override string DisplayText
        {
            get
            {
                return "Case";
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
                // Case blocks can always be folded in the outline.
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
