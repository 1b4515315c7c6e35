using ActiproSoftware.SyntaxEditor;
using System;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a constant text expression.
    /// </summary>
    [Serializable()]
    class ConstTextExpression : Expression
    {
        /// <summary>
        /// Represents the base child id of this instance.
        /// </summary>
        protected const byte ConstTextExpressionContextIDBase = Expression.ExpressionContextIDBase;
        /// <summary>
        /// Held as a plain field, not a child node, so AcceptChildren never reaches the text.
        /// </summary>
        private string constString;
        /// <summary>
        /// Initializes a new instance of <see cref="ConstTextExpression"/> class.
        /// </summary>
        /// <param name="constString">The constant text of this instance.</param>
        /// <param name="textRange">The text range of this instance.</param>
        public ConstTextExpression(string constString, TextRange textRange)
            : this(textRange)
        {
            this.constString = constString;
        }

        //Added for XML deserialization support.
        public ConstTextExpression()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ConstTextExpression"/> class.
        /// </summary>
        /// <param name="textRange">The text range of this instance.</param>
        public ConstTextExpression(TextRange textRange)
            : base(textRange)
        {
        }

        /// <summary>
        /// Allows the visitor to visit this node.
        /// </summary>
        /// <param name="visitor">The <see cref="AstVisitor"/> instance.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // Binds to the ConstTextExpression overloads of AstVisitor.
            bool visitChildren = visitor.OnVisiting(this);
            // The text is not a child, so unless children are added elsewhere only OnVisiting and
            // OnVisited run.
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
                return SimpleNodeType.ConstStringExpression;
            }
        }
        public string ConstString
        {
            get
            {
                return constString;
            }
            set
            {
                constString = value;
            }
        }

        public override string DisplayText
        {
            get
            {
                // After the parameterless constructor constString is null, and the concatenation
                // yields just "ConstText ".
                return "ConstText " + constString;
            }
        }
    }
}
