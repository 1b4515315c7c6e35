using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a call of a function.
    /// </summary>
    /// <example>&lt;name&gt;<c>(</c>&lt;arguments&gt;<c>)</c></example>
    internal class FunctionAccessExpression : Expression
    {
        /// <summary>
        /// Context slot of the called name.
        /// </summary>
        public const byte NameContextID = Expression.ExpressionContextIDBase;
        /// <summary>
        /// Context slot of the arguments.
        /// </summary>
        public const byte ArgumentsContextID = Expression.ExpressionContextIDBase + 1;

        public FunctionAccessExpression(Identifier name, TextRange textRange) : base(textRange)
        {
            this.Name = name;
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
            get { return SimpleNodeType.FunctionAccessExpression; }
        }

        /// <summary>
        /// Gets or sets the Name of this node.
        /// </summary>
        public Identifier Name
        {
            get { return this.GetChildNode(NameContextID) as Identifier; }
            set { this.ChildNodes.Replace(value, NameContextID); }
        }

        /// <summary>
        /// Gets the list of arguments of this node.
        /// </summary>
        public IAstNodeList Arguments
        {
            get { return new AstNodeListWrapper(this, ArgumentsContextID); }
        }
    }
}
