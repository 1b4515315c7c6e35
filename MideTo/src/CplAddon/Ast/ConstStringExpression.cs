using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a constant string expression.
    /// </summary>
    /// <example><c>"text"</c></example>
    internal class ConstStringExpression : Expression
    {
        public ConstStringExpression(string constString, TextRange textRange) : base(textRange)
        {
            this.ConstString = constString;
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
            get { return SimpleNodeType.ConstStringExpression; }
        }

        /// <summary>
        /// Gets or sets the string between the quotes, as written.
        /// </summary>
        public string ConstString { get; set; }
    }
}
