using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a name, as declared.
    /// </summary>
    internal class Identifier : AstNode
    {
        public Identifier(string text) : this(text, new TextRange()) { }
        public Identifier(string text, TextRange textRange) : base(textRange)
        {
            this.Text = text;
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
            get { return SimpleNodeType.Identifier; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Text { get; set; }
    }
}
