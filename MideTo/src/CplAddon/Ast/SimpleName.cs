using ActiproSoftware.SyntaxEditor;
using System;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a simple name expression.
    /// </summary>
    [Serializable()]
    class SimpleName : Expression
    {

        /// <summary>
        /// Represents the base child id of this instance.
        /// </summary>
        protected const byte SimpleNameContextIDBase = Expression.ExpressionContextIDBase;
        /// <summary>
        /// Plain field rather than a child node, so visitors read the name from the node itself.
        /// </summary>
        string name;
        /// <summary>
        /// Initializes a new instance of <see cref="SimpleName"/> class.
        /// </summary>
        /// <param name="name">The name of this instance.</param>
        /// <param name="textRange">The text range of this instance.</param>
        public SimpleName(String name, TextRange textRange)
            : base(textRange)
        {
            // Chains to base directly. The TextRange-only constructor adds nothing, so the result
            // is the same.
            Name = name;
        }

        //Added for XML deserialization support.
        public SimpleName()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SimpleName"/> class.
        /// </summary>
        /// <param name="textRange">The text range of this instance.</param>
        public SimpleName(TextRange textRange)
            : base(textRange)
        {
        }

        /// <summary>
        /// Allows the visitor to visit this node.
        /// </summary>
        /// <param name="visitor">The <see cref="AstVisitor"/> instance.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // Binds to the SimpleName overloads of AstVisitor.
            bool visitChildren = visitor.OnVisiting(this);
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
                return SimpleNodeType.SimpleName;
            }
        }
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public override string DisplayText
        {
            get
            {
                // Name is null after the parameterless constructor, which gives "Simple Name ".
                return "Simple Name " + Name;
            }
        }
    }
}
