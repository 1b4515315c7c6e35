using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents the declaration of a function with its parameters.
    /// </summary>
    internal class FunctionDeclaration : AstNode
    {
        /// <summary>
        /// Context slot of the function name.
        /// </summary>
        public const byte NameContextID = 5;
        /// <summary>
        /// Context slot of the parameters, each an Identifier.
        /// </summary>
        public const byte ParametersContextID = 6;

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
            get { return SimpleNodeType.FunctionDeclaration; }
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
        /// Gets the list of parameters of this node.
        /// </summary>
        public IAstNodeList Parameters
        {
            get { return new AstNodeListWrapper(this, ParametersContextID); }
        }
    }
}
