using ActiproSoftware.SyntaxEditor;
using System;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents a variable declaration statement.
    /// </summary>
    [Serializable()]
    class VariableDeclarationStatement : Statement
    {

        /// <summary>
        /// Child slot that holds the Identifier of the declared variable.
        /// </summary>
        public const byte VariableNameContextID = Statement.StatementContextIDBase;

        /// <summary>
        /// Represents the base child id of this instance.
        /// </summary>
        protected const byte VariableDeclarationStatementContextIDBase = Statement.StatementContextIDBase + 1;

        /// <summary>
        /// Initializes a new instance of <see cref="VariableDeclarationStatement"/> class.
        /// </summary>
        /// <param name="variableName">The name of the declared variable.</param>
        /// <param name="textRange">The text range of this instance.</param>
        public VariableDeclarationStatement(Identifier variableName, TextRange textRange)
            : this(textRange)
        {
            // Assigned through the property so the name becomes a child node and is visited with
            // the children.
            VariableName = variableName;
        }


        //Added for XML deserialization support.
        public VariableDeclarationStatement()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VariableDeclarationStatement"/> class.
        /// </summary>
        /// <param name="textRange">The text range of this instance.</param>
        public VariableDeclarationStatement(TextRange textRange)
            : base(textRange)
        {
        }

        /// <summary>
        /// Allows the visitor to visit this node.
        /// </summary>
        /// <param name="visitor">The <see cref="AstVisitor"/> instance.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // Binds to the VariableDeclarationStatement overloads of AstVisitor.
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
                return SimpleNodeType.VariableDeclarationStatement;
            }
        }

        /// <summary>
        /// Gets or sets the variable name of this instance.
        /// </summary>
        public Identifier VariableName
        {
            get
            {
                // Null if the slot is empty or holds something other than an Identifier.
                return GetChildNode(VariableNameContextID) as Identifier;
            }
            set
            {
                ChildNodes.Replace(value, VariableNameContextID);
            }
        }

        public override string DisplayText
        {
            get
            {
                // Expects VariableName to be set. With the slot empty, as after the parameterless
                // constructor, this throws NullReferenceException.
                return "Variable Declaration of " +VariableName.Text;
            }
        }
    }
}
