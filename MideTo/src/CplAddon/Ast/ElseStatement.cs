using ActiproSoftware.SyntaxEditor;
using System;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents an else statement.
    /// </summary>
    [Serializable()]
    class ElseStatement : BlockStatement, ICollapsibleNode, IOutliningNodeParseData
    {
        /// <summary>
        /// Represents the child id which holds expression contained within this instance.
        /// </summary>
        public const byte ExpressionContextID = ElseStatementContextIDBase;

        /// <summary>
        /// Represents the base child id of this instance.
        /// </summary>
        protected const byte ElseStatementContextIDBase = BlockStatement.BlockStatementContextIDBase;

        /// <summary>
        /// Initializes a new instance of <see cref="ElseStatement"/> class.
        /// </summary>
        /// <param name="expression">The expression of this instance.</param>
        /// <param name="textRange">The text range of this instance.</param>
        public ElseStatement(Expression expression, TextRange textRange)
            : this(textRange)
        {

            // Stored as a child node in the ExpressionContextID slot rather than in a field, so it
            // is reached when children are visited.
            this.Expression = expression;
        }

        //Added for XML deserialization support.
        public ElseStatement()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ElseStatement"/> class.
        /// </summary>
        /// <param name="textRange">The text range of this instance.</param>
        public ElseStatement(TextRange textRange)
            : base(textRange)
        {
        }

        /// <summary>
        /// Allows the visitor to visit this node.
        /// </summary>
        /// <param name="visitor">The <see cref="AstVisitor"/> instance.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // AstVisitor has no ElseStatement overload, so this binds to
            // OnVisiting(BlockStatement), and the call below to OnVisited(BlockStatement).
            bool visitChildren = visitor.OnVisiting(this);
            // Children are visited only if OnVisiting returned true. OnVisited runs in either
            // case.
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
                return SimpleNodeType.ElseStatement;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Expression"/> of this instance.
        /// </summary>
        public Expression Expression
        {
            get
            {
                // Null when the slot is empty or holds a node that is not an Expression.
                return this.GetChildNode(ElseStatement.ExpressionContextID) as Expression;
            }

            set
            {
                // Replaces whatever node currently occupies the expression slot.
                this.ChildNodes.Replace(value, ElseStatement.ExpressionContextID);
            }
        }

        public override string DisplayText
        {
            get
            {
                return "ElseStatement";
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
                // Else blocks are always offered for folding in the outline.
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
