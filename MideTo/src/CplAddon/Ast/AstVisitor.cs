using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// Base visitor whose methods all do nothing. The nodes shown call OnVisiting, walk their
    /// children only if it returns true, then always call OnVisited. The overload is chosen at
    /// compile time from the static type of this in each AcceptCore, so a node class without its
    /// own overload lands on the overload for its nearest base class.
    /// </summary>
    abstract class AstVisitor
    {

        /// <summary>
        /// Protected constructor.
        /// </summary>
        protected AstVisitor()
        {
        }

        /// <summary>
        /// Called when a node is about to be visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnPreVisiting(AstNode node)
        {
            // Takes any AstNode rather than a specific node type, and returns true by default.
            return true;
        }

        /// <summary>
        /// Called when a node has been visited and the visitation has finished.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnPostVisited(AstNode node)
        {
        }

        /// <summary>
        /// Called when an <see cref="AssignmentStatement"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(AssignmentStatement node)
        {
            // Returning false skips the node's children. OnVisited is still called afterwards.
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="BinaryExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(BinaryExpression node)
        {
            // Default true, so both operands are visited unless a subclass overrides this.
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="BlockStatement"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(BlockStatement node)
        {
            // Also receives ElseStatement, SwitchStatement and CaseStatement, which derive from
            // BlockStatement and have no overloads here. An override must allow for those types,
            // for example by testing the runtime type.
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="CompilationUnit"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(CompilationUnit node)
        {
            return (true);
        }



        /// <summary>
        /// Called when a <see cref="EmptyStatement"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(EmptyStatement node)
        {
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="FunctionAccessExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(FunctionAccessExpression node)
        {
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="FunctionDeclaration"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(FunctionDeclaration node)
        {
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="Identifier"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(Identifier node)
        {
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="NumberExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(NumberExpression node)
        {
            return (true);
        }


        /// <summary>
        /// Called when a <see cref="ParenthesizedExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(ParenthesizedExpression node)
        {
            return (true);
        }

        /// <summary>
        /// Called when a <see cref="ReturnStatement"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(ReturnStatement node)
        {
            return (true);
        }

        /// <summary>
        /// Called when an <see cref="IfStatement"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(IfStatement node)
        {
            return (true);
        }

        /// <summary>
        /// Called when an <see cref="BinaryNotExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(BinaryNotExpression node)
        {
            return (true);
        }

        /// <summary>
        /// Called when an <see cref="BooleanNotExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(BooleanNotExpression node)
        {
            return (true);
        }

        /// <summary>
        /// Called when an <see cref="NegativeExpression"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(NegativeExpression node)
        {
            return (true);
        }

        /// <summary>
        /// ConstStringExpression and ConstTextExpression have separate overloads. Overriding one
        /// leaves the other at this default.
        /// </summary>
        public virtual bool OnVisiting(ConstStringExpression node)
        {
            return (true);
        }

        /// <summary>
        /// Reached from ConstTextExpression.AcceptCore. That node keeps its text in a field, so a
        /// true return normally finds no children.
        /// </summary>
        public virtual bool OnVisiting(ConstTextExpression node)
        {
            return (true);
        }
        /// <summary>
        /// Called when an <see cref="SimpleName"/> is visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual bool OnVisiting(SimpleName node)
        {
            return (true);
        }

        /// <summary>
        /// Reached from VariableDeclarationStatement.AcceptCore. Returning true lets the visitor
        /// walk into the Identifier that holds the declared name.
        /// </summary>
        public virtual bool OnVisiting(VariableDeclarationStatement node)
        {
            return (true);
        }

        /// <summary>
        /// Called after an <see cref="AssignmentStatement"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(AssignmentStatement node)
        {
        }

        /// <summary>
        /// Called after a <see cref="BinaryExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(BinaryExpression node)
        {
        }

        /// <summary>
        /// Called after a <see cref="BlockStatement"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(BlockStatement node)
        {
        }


        /// <summary>
        /// Called after a <see cref="CompilationUnit"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(CompilationUnit node)
        {
        }


        /// <summary>
        /// Called after a <see cref="EmptyStatement"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(EmptyStatement node)
        {
        }

        /// <summary>
        /// Called after a <see cref="FunctionAccessExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(FunctionAccessExpression node)
        {
        }

        /// <summary>
        /// Called after a <see cref="FunctionDeclaration"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(FunctionDeclaration node)
        {
        }

        /// <summary>
        /// Called after a <see cref="Identifier"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(Identifier node)
        {
        }

        /// <summary>
        /// Called after a <see cref="NumberExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(NumberExpression node)
        {
        }


        /// <summary>
        /// Called after a <see cref="ParenthesizedExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(ParenthesizedExpression node)
        {
        }

        /// <summary>
        /// Called after a <see cref="ReturnStatement"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(ReturnStatement node)
        {
        }

        /// <summary>
        /// Called when an <see cref="IfStatement"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(IfStatement node)
        {
        }

        /// <summary>
        /// Called when an <see cref="BinaryNotExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(BinaryNotExpression node)
        {
        }

        /// <summary>
        /// Called when an <see cref="BooleanNotExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(BooleanNotExpression node)
        {
        }

        /// <summary>
        /// Called when an <see cref="NegativeExpression"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(NegativeExpression node)
        {
        }

        /// <summary>
        /// Pairs with OnVisiting(ConstStringExpression), and is called even when that returned
        /// false.
        /// </summary>
        public virtual void OnVisited(ConstStringExpression node)
        {
        }

        /// <summary>
        /// Pairs with OnVisiting(ConstTextExpression). It runs after any children, whatever
        /// OnVisiting returned.
        /// </summary>
        public virtual void OnVisited(ConstTextExpression node)
        {
        }
        /// <summary>
        /// Called when an <see cref="SimpleName"/> has been visited.
        /// </summary>
        /// <param name="node">The node being visited.</param>
        public virtual void OnVisited(SimpleName node)
        {
        }

        /// <summary>
        /// Called after the declared name has been visited, or directly if OnVisiting returned
        /// false.
        /// </summary>
        public virtual void OnVisited(VariableDeclarationStatement node)
        {
        }
    }
}
