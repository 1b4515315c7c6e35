using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Represents the main (or another) block (consists of multiple statements).
    /// </summary>
    /// <example><c>BEGIN</c>&lt;statements&gt;<c>END</c></example>
    internal class BlockStatement : Statement
    {
        /// <summary>
        /// The slot of the block's statements, value 5.
        /// </summary>
        public const byte StatementContextID = Statement.StatementContextIDBase;
        /// <summary>
        /// Value 6 is the first ID free for subclasses. DefaultStatement takes it for its
        /// expression.
        /// </summary>
        protected const byte BlockStatementContextIDBase = Statement.StatementContextIDBase + 1;

        // Class constructors.
        public BlockStatement() { }
        public BlockStatement(TextRange textRange) : base(textRange) { }

        #region Base Implementation

        //
        // Public members (protected overrides)
        //

        /// <summary>
        /// Determines whether this node can perform an "accept" action.
        /// </summary>
        /// <param name="visitor">An <see cref="AstVisitor"/>.</param>
        protected override void AcceptCore(AstVisitor visitor)
        {
            // OnVisiting returning false skips only the children. OnVisited still runs after.
            if (visitor.OnVisiting(this))
            {
                if (this.ChildNodeCount > 0)
                    this.AcceptChildren(visitor, this.ChildNodes);
            }
            visitor.OnVisited(this);
        }

        //
        // Public members
        //

        /// <summary>
        /// Gets the image index to use when displaying this node within a list or tree.
        /// (overrides AstNode)
        /// </summary>
        public override int ImageIndex
        {
            // This fixed index is shared by every block and by subclasses that do not override it,
            // such as DefaultStatement.
            get { return 22; }
        }

        #endregion

        /// <summary>
        /// Gets the SimpleNodeType for the element.
        /// </summary>
        public override SimpleNodeType NodeType
        {
            get { return SimpleNodeType.BlockStatement; }
        }

        /// <summary>
        /// Gets the list of statements for this node.
        /// </summary>
        public IAstNodeList Statements
        {
            // A new wrapper is built on every call over slot 5. That is the inherited Statement
            // constant, equal to StatementContextID.
            get { return new AstNodeListWrapper(this, BlockStatement.StatementContextIDBase); }
        }

        /// <summary>
        /// Gets text to display in any list or tree representation of the node. 
        /// (overrides AstNode)
        /// </summary>
        public override string DisplayText
        {
            get { return "Block"; }
        }
    }
}
