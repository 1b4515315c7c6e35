using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Base class of every CPL syntax tree node.
    /// </summary>
    internal abstract class AstNode : AstNodeBase
    {
        // Class constructors.
        protected AstNode() { }
        protected AstNode(TextRange textRange) : base(textRange) { }

        /// <summary>
        /// Gets the SimpleNodeType for the element.
        /// </summary>
        public abstract SimpleNodeType NodeType { get; }

        /// <summary>
        /// Lets the visitor visit this node: AcceptCore runs only when OnPreVisiting returns true;
        /// OnPostVisited runs after it either way.
        /// </summary>
        /// <param name="visitor">An <see cref="AstVisitor"/>.</param>
        public void Accept(AstVisitor visitor)
        {
            if (visitor.OnPreVisiting(this))
                this.AcceptCore(visitor);
            visitor.OnPostVisited(this);
        }

        /// <summary>
        /// Calls the node's own OnVisiting / OnVisited overloads and visits its children.
        /// </summary>
        /// <param name="visitor">An <see cref="AstVisitor"/>.</param>
        protected abstract void AcceptCore(AstVisitor visitor);

        /// <summary>
        /// Lets the visitor visit each node of the list in order.
        /// </summary>
        protected void AcceptChildren(AstVisitor visitor, IAstNodeList children)
        {
            foreach (IAstNode child in children)
            {
                AstNode node = child as AstNode;
                if (node != null)
                    node.Accept(visitor);
            }
        }
    }
}
