/*
 * Lists the AST node kinds as an internal enum with implicit values, from AssignmentStatement = 0
 * through DefaultStatement = 19.
 */
namespace MideTo.CplAddon.Ast
{
    /// <summary>
    /// default(SimpleNodeType) is AssignmentStatement, so an unset field reads as a real node kind.
    /// </summary>
    internal enum SimpleNodeType
    {
        AssignmentStatement,
        BinaryExpression,
        BlockStatement,
        CompilationUnit,
        EmptyStatement,
        FunctionAccessExpression,
        FunctionDeclaration,
        Identifier,
        NumberExpression,
        ConstStringExpression,
        ParenthesizedExpression,
        ReturnStatement,
        IfStatement,
        ElseIfStatement,
        ElseStatement,
        SimpleName,
        VariableDeclarationStatement,
        SwitchStatement,
        CaseStatement,
        DefaultStatement
    }
}
