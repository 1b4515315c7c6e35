using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents an empty statement; <c>break;</c> parses to one as well.
    /// </summary>
    /// <example><c>;</c></example>
    internal class EmptyStatement : Statement
    {
        public EmptyStatement(TextRange textRange) : base(textRange) { }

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
            get { return SimpleNodeType.EmptyStatement; }
        }
    }
}
