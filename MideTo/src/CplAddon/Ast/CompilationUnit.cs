using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a parsed document (one function's body), and the known functions.
    /// </summary>
    internal class CompilationUnit : AstNode
    {
        /// <summary>
        /// Context slot of the function declarations.
        /// </summary>
        public const byte FunctionsContextID = 5;
        /// <summary>
        /// Context slot of the statements.
        /// </summary>
        public const byte StatementsContextID = 6;

        public CompilationUnit() { }
        public CompilationUnit(TextRange textRange) : base(textRange) { }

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
            get { return SimpleNodeType.CompilationUnit; }
        }

        /// <summary>
        /// Gets the list of functions of this node.
        /// </summary>
        public IAstNodeList Functions
        {
            get { return new AstNodeListWrapper(this, FunctionsContextID); }
        }

        /// <summary>
        /// Gets the list of statements of this node.
        /// </summary>
        public IAstNodeList Statements
        {
            get { return new AstNodeListWrapper(this, StatementsContextID); }
        }
    }
}
