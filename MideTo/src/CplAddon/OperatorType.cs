/*
 * Lists the operators as an internal enum with implicit values, from None = 0 through BooleanXor =
 * 21.
 */
namespace MideTo.CplAddon
{
    internal enum OperatorType
    {
        /// <summary>
        /// Being 0, None is the value of any unset OperatorType.
        /// </summary>
        None,

        Addition,
        Subtraction,
        BinaryXor,
        BinaryOr,
        BinaryAnd,
        BooleanOr,
        BooleanAnd,

        BitAccess,

        Multiplication,
        Division,
        Exponent,
        Modulo,
        LeftShift,
        RightShift,

        Equality,
        Inequality,

        Greater,
        GreaterEqual,
        Lower,
        LowerEqual,

        BooleanXor
    }
}
