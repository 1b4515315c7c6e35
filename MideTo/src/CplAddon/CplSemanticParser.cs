/*
 * Builds a CompilationUnit tree from CPL source text by recursive descent with a one-token
 * lookahead. The constructor primes the lookahead, and Parse hands the whole text to
 * ParseStatements. Statements then flow through ParseStatement into ParseIf, ParseSwitch and
 * ParseBody, and expressions through ParseExpression and ParseUnary. Every method shares the
 * current token and lastEnd, so a node's TextRange runs from the start of its first token to the
 * end of the last token consumed for it. A grammar mismatch throws SyntaxErrorException, and only
 * ParseStatements catches it; it resynchronises there and keeps the statements already added.
 */
using System;
using System.Globalization;
using ActiproSoftware.SyntaxEditor;
using MideTo.CplAddon.Ast;

namespace MideTo.CplAddon
{
    /// <summary>
    /// Recursive-descent parser of a CPL document, which is one function's body, over the tokens of
    /// CplRecursiveDescentLexicalParser. On a syntax error it skips to the next ';' or '}' and goes on.
    /// </summary>
    internal class CplSemanticParser
    {
        /// <summary>
        /// Thrown at a token that the grammar does not allow there. The innermost statement list
        /// catches it and skips the broken statement.
        /// </summary>
        private class SyntaxErrorException : Exception
        {
        }

        /// <summary>
        /// Child slot of a declaration's initial value, the first one that
        /// VariableDeclarationStatement leaves free.
        /// </summary>
        private const byte InitializerContextID = VariableDeclarationStatement.VariableNameContextID + 1;

        /// <summary>
        /// Token source; tokens are pulled one at a time through Next, and each GetNextToken call
        /// advances it.
        /// </summary>
        private readonly CplRecursiveDescentLexicalParser lexer;
        /// <summary>
        /// The source text; token offsets index into it, so TextOf and the node ranges are only
        /// valid against this same string.
        /// </summary>
        private readonly string text;
        /// <summary>
        /// The current token, not consumed yet.
        /// </summary>
        private IToken token;
        /// <summary>
        /// End offset of the last consumed token, where the node being parsed ends.
        /// </summary>
        private int lastEnd;

        /// <summary>
        /// Takes the lexer over the same text that is passed in; offsets from one text must not be
        /// applied to another.
        /// </summary>
        public CplSemanticParser(CplRecursiveDescentLexicalParser lexer, string text)
        {
            this.lexer = lexer;
            this.text = text;
            // Reads the first token here, so token is never null when Parse starts and every
            // method can test it without a null check.
            this.token = lexer.GetNextToken();
        }

        /// <summary>
        /// Parses the whole text into the statements of a new CompilationUnit.
        /// </summary>
        public CompilationUnit Parse()
        {
            // The unit always spans offsets 0 to text.Length, even when leading or trailing text
            // is skipped or broken.
            CompilationUnit unit = new CompilationUnit(new TextRange(0, text.Length));
            // Top level is neither a block nor a case, so only DocumentEnd stops it, and a stray
            // '}' here is skipped as an error.
            ParseStatements(unit.Statements, false, false);
            return unit;
        }

        #region Tokens

        private bool Is(int id)
        {
            return token.ID == id;
        }

        private IToken Next()
        {
            IToken consumed = token;
            // Records where the consumed token ends; From uses this so a range stops at the last
            // token of the node, not at whitespace before the lookahead.
            lastEnd = consumed.EndOffset;
            token = lexer.GetNextToken();
            return consumed;
        }

        private IToken Expect(int id)
        {
            if (!Is(id))
                throw new SyntaxErrorException();
            // Returns the consumed token so callers can read its text or offsets, as the
            // declaration and assignment cases do.
            return Next();
        }

        private string TextOf(IToken t)
        {
            // The token's exact source text, e.g. a token at offsets 4 to 7 of "x = abc;" gives
            // "abc".
            return text.Substring(t.StartOffset, t.EndOffset - t.StartOffset);
        }

        private TextRange From(int startOffset)
        {
            // Callers must take startOffset before consuming their first token, otherwise the
            // range misses it.
            return new TextRange(startOffset, lastEnd);
        }

        #endregion

        #region Statements

        /// <summary>
        /// Parses statements up to the end of the text, or (inBlock) up to a '}', or (inCase) up
        /// to the next case or default label.
        /// </summary>
        private void ParseStatements(IAstNodeList statements, bool inBlock, bool inCase)
        {
            // Case lists are also parsed with inBlock true, so a '}' ends them as well as the next
            // case or default label.
            while (!Is(CplTokenId.DocumentEnd) && !(inBlock && Is(CplTokenId.CloseCurly))
                && !(inCase && (Is(CplTokenId.Case) || Is(CplTokenId.Default))))
            {
                try
                {
                    statements.Add(ParseStatement());
                }
                catch (SyntaxErrorException)
                {
                    // Resynchronises by discarding tokens up to the next ';', '}' or the end of
                    // the text; the statement that failed is not added.
                    while (!Is(CplTokenId.DocumentEnd) && !Is(CplTokenId.SemiColon) && !Is(CplTokenId.CloseCurly))
                        Next();
                    // A '}' that closes this block is left for it; a stray one is skipped.
                    if (Is(CplTokenId.SemiColon) || (Is(CplTokenId.CloseCurly) && !inBlock))
                        Next();
                }
            }
        }

        /// <summary>
        /// Parses a '{ }' block or a single statement into the statements of the node.
        /// </summary>
        private void ParseBody(BlockStatement node)
        {
            if (Is(CplTokenId.OpenCurly))
            {
                Next();
                ParseStatements(node.Statements, true, false);
                Expect(CplTokenId.CloseCurly);
            }
            else
            {
                node.Statements.Add(ParseStatement());
            }
        }

        /// <summary>
        /// Parses one statement. A call is kept as its FunctionAccessExpression.
        /// </summary>
        private IAstNode ParseStatement()
        {
            // Saved before any token is consumed so the statement's range includes its first
            // keyword or name.
            int start = token.StartOffset;
            switch (token.ID)
            {
                case CplTokenId.SemiColon:
                    Next();
                    return new EmptyStatement(From(start));
                case CplTokenId.Break:
                    Next();
                    Expect(CplTokenId.SemiColon);
                    // break is kept only as an EmptyStatement covering "break;", so it leaves no
                    // separate node kind in the tree.
                    return new EmptyStatement(From(start));
                case CplTokenId.OpenCurly:
                    BlockStatement block = new BlockStatement();
                    ParseBody(block);
                    block.TextRange = From(start);
                    return block;
                case CplTokenId.Return:
                    Next();
                    // A bare "return;" gives a ReturnStatement whose value is null.
                    Expression value = Is(CplTokenId.SemiColon) ? null : ParseExpression(0);
                    Expect(CplTokenId.SemiColon);
                    return new ReturnStatement(value, From(start));
                case CplTokenId.If:
                    return ParseIf(start);
                case CplTokenId.Switch:
                    return ParseSwitch(start);
                case CplTokenId.Identifier:
                case CplTokenId.System:
                case CplTokenId.Constant:
                case CplTokenId.OldNamedValue:
                    // A leading name is parsed as an operand first, because only then is it known
                    // whether it is a call or an assigned variable.
                    Expression target = ParseUnary();
                    SimpleName variable = target as SimpleName;
                    // Any non-SimpleName result here is a call, which stands as a statement on its
                    // own and needs only the ';'.
                    if (variable == null)
                    {
                        Expect(CplTokenId.SemiColon);
                        return target;
                    }
                    // A bare name must be followed by an assignment token, so "a;" or "a + b;"
                    // fails here and is skipped as a syntax error.
                    OperatorType operatorType = AssignmentOperator(TextOf(Expect(CplTokenId.CompoundAssignment)));
                    Expression assigned = ParseExpression(0);
                    Expect(CplTokenId.SemiColon);
                    return new AssignmentStatement(variable, operatorType, assigned, From(start));
            }
            // Declarations begin with var or a type keyword; the type test relies on the token ids
            // from Bool to StringType being contiguous.
            if (Is(CplTokenId.Var) || (token.ID >= CplTokenId.Bool && token.ID <= CplTokenId.StringType))
            {
                Next();
                // The declared name's range ends at lastEnd, which Expect has just set to the
                // identifier's end, so it covers exactly the name.
                IToken declared = Expect(CplTokenId.Identifier);
                VariableDeclarationStatement declaration = new VariableDeclarationStatement(
                    new Identifier(TextOf(declared), From(declared.StartOffset)), new TextRange());
                // Only a plain '=' starts an initializer; any other assignment token falls through
                // to the ';' check and fails there.
                if (Is(CplTokenId.CompoundAssignment) && TextOf(token) == "=")
                {
                    Next();
                    // The initializer has no typed property, so it is placed straight into the
                    // first child slot that the declaration leaves free.
                    declaration.ChildNodes.Replace(ParseExpression(0), InitializerContextID);
                }
                Expect(CplTokenId.SemiColon);
                declaration.TextRange = From(start);
                return declaration;
            }
            throw new SyntaxErrorException();
        }

        /// <summary>
        /// Parses an if statement; each else and else-if part becomes an ElseStatement of it.
        /// </summary>
        private IfStatement ParseIf(int start)
        {
            // Consumes 'if'; the node is built with an empty range and ranged at the end, once its
            // last token is known.
            Next();
            IfStatement node = new IfStatement(ParseCondition(), new TextRange());
            ParseBody(node);
            bool elseIf = true;
            // A plain else ends the chain: in "if (a) x; else if (b) y; else z;" the node gets two
            // ElseStatements, the second without a condition.
            while (elseIf && Is(CplTokenId.Else))
            {
                // Each ElseStatement's range starts at its 'else' keyword, taken from the consumed
                // token.
                int elseStart = Next().StartOffset;
                elseIf = Is(CplTokenId.If);
                if (elseIf)
                    Next();
                ElseStatement other = elseIf ? new ElseStatement(ParseCondition(), new TextRange()) : new ElseStatement();
                // A nested if in this body runs its own loop first, so an else that follows
                // belongs to the innermost if.
                ParseBody(other);
                other.TextRange = From(elseStart);
                node.ElseStatements.Add(other);
            }
            node.TextRange = From(start);
            return node;
        }

        /// <summary>
        /// Parses a switch statement with its case and default labels, each holding the statements
        /// up to the next label.
        /// </summary>
        private SwitchStatement ParseSwitch(int start)
        {
            // Consumes 'switch'; the subject is parsed by ParseCondition, so it needs parentheses.
            Next();
            SwitchStatement node = new SwitchStatement(ParseCondition(), new TextRange());
            Expect(CplTokenId.OpenCurly);
            // Only labels may follow '{'; any other token leaves the loop and fails the '}' check.
            while (Is(CplTokenId.Case) || Is(CplTokenId.Default))
            {
                int labelStart = token.StartOffset;
                // Next returns the label keyword, so the choice between case and default is made
                // after consuming it.
                BlockStatement label = Next().ID == CplTokenId.Case
                    ? (BlockStatement)new CaseStatement(ParseExpression(0), new TextRange())
                    : new DefaultStatement();
                Expect(CplTokenId.Colon);
                // Statements of a label run until the next label or the closing '}', which this
                // label leaves unconsumed for the switch.
                ParseStatements(label.Statements, true, true);
                label.TextRange = From(labelStart);
                node.Statements.Add(label);
            }
            Expect(CplTokenId.CloseCurly);
            node.TextRange = From(start);
            return node;
        }

        private Expression ParseCondition()
        {
            Expect(CplTokenId.OpenParen);
            Expression condition = ParseExpression(0);
            Expect(CplTokenId.CloseParen);
            return condition;
        }

        private static OperatorType AssignmentOperator(string assignment)
        {
            // Only the first character is read: "+=" gives Addition and "=" falls to None.
            switch (assignment[0])
            {
                case '+': return OperatorType.Addition;
                case '-': return OperatorType.Subtraction;
                case '*': return OperatorType.Multiplication;
                case '/': return OperatorType.Division;
                case '%': return OperatorType.Modulo;
                case '|': return OperatorType.BinaryOr;
                case '&': return OperatorType.BinaryAnd;
                case '^': return OperatorType.BinaryXor;
                default: return OperatorType.None;
            }
        }

        #endregion

        #region Expressions

        /// <summary>
        /// Parses operands joined by binary operators whose precedence is above minPrecedence;
        /// operators of equal precedence group to the left.
        /// </summary>
        private Expression ParseExpression(int minPrecedence)
        {
            // Saved before the left operand, so every BinaryExpression built in the loop starts at
            // the leftmost operand.
            int start = token.StartOffset;
            Expression left = ParseUnary();
            OperatorType operatorType;
            int precedence;
            // BinaryOperator returns 0 for a non-operator, and minPrecedence is never below 0, so
            // the loop stops at the first token that is not a binary operator.
            while ((precedence = BinaryOperator(out operatorType)) > minPrecedence)
            {
                Next();
                // Recursing with the operator's own precedence takes only tighter operators on the
                // right: for a - b - c the inner call stops at the second '-' (9 is not above 9),
                // giving (a - b) - c.
                Expression right = ParseExpression(precedence);
                // For a + b * c the inner call already took b * c because 10 is above 9, so this
                // builds a + (b * c).
                left = new BinaryExpression(operatorType, left, right, From(start));
            }
            return left;
        }

        private Expression ParseUnary()
        {
            int start = token.StartOffset;
            // A token is read as an operand here and as an operator in BinaryOperator; a leading
            // '-' is therefore negation and a later one subtraction.
            switch (token.ID)
            {
                case CplTokenId.BooleanNot:
                    Next();
                    return new BooleanNotExpression(ParseUnary(), From(start));
                case CplTokenId.BinaryNot:
                    Next();
                    return new BinaryNotExpression(ParseUnary(), From(start));
                case CplTokenId.Subtract:
                    Next();
                    // The operand is one unary term, so in "-a - b" the negation covers only a
                    // before the binary loop takes "- b".
                    return new NegativeExpression(ParseUnary(), From(start));
                case CplTokenId.OpenParen:
                    Next();
                    Expression inner = ParseExpression(0);
                    Expect(CplTokenId.CloseParen);
                    return new ParenthesizedExpression(inner, From(start));
                case CplTokenId.Number:
                case CplTokenId.Hex:
                case CplTokenId.Bin:
                    return new NumberExpression(NumberOf(Next()), From(start));
                case CplTokenId.True:
                case CplTokenId.False:
                    // Booleans are stored as numbers, true as 1 and false as 0.
                    return new NumberExpression(Next().ID == CplTokenId.True ? 1 : 0, From(start));
                case CplTokenId.String:
                case CplTokenId.ConstCharacter:
                    string quoted = TextOf(Next());
                    // Drops the first and last characters of the token, so the stored string
                    // excludes the delimiters.
                    return new ConstStringExpression(quoted.Substring(1, quoted.Length - 2), From(start));
                case CplTokenId.Text:
                    quoted = TextOf(Next());
                    // Drops the first two characters and the last one of the token's text.
                    return new ConstTextExpression(quoted.Substring(2, quoted.Length - 3), From(start));
                case CplTokenId.Identifier:
                case CplTokenId.System:
                case CplTokenId.Constant:
                case CplTokenId.OldNamedValue:
                    IToken name = Next();
                    // A name directly followed by '(' is a call; otherwise it is a plain
                    // SimpleName.
                    if (Is(CplTokenId.OpenParen))
                        return ParseCall(name);
                    return new SimpleName(TextOf(name), From(start));
            }
            throw new SyntaxErrorException();
        }

        /// <summary>
        /// Parses the argument list after a function name.
        /// </summary>
        private FunctionAccessExpression ParseCall(IToken name)
        {
            FunctionAccessExpression call = new FunctionAccessExpression(
                new Identifier(TextOf(name), new TextRange(name.StartOffset, name.EndOffset)), new TextRange());
            Expect(CplTokenId.OpenParen);
            // An empty "f()" adds no arguments; otherwise arguments are comma-separated full
            // expressions.
            if (!Is(CplTokenId.CloseParen))
            {
                call.Arguments.Add(ParseExpression(0));
                while (Is(CplTokenId.Comma))
                {
                    Next();
                    call.Arguments.Add(ParseExpression(0));
                }
            }
            Expect(CplTokenId.CloseParen);
            call.TextRange = From(name.StartOffset);
            return call;
        }

        /// <summary>
        /// Gets the value of a Number (its fraction dropped), Hex or Bin token. A value above
        /// int.MaxValue is a syntax error (a hex one parses as negative).
        /// </summary>
        private int NumberOf(IToken number)
        {
            string digits = TextOf(number);
            int value = 0;
            if (number.ID == CplTokenId.Hex)
            {
                // The first two characters are skipped before the hex digits are parsed.
                if (!int.TryParse(digits.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value) || value < 0)
                    throw new SyntaxErrorException();
            }
            else if (number.ID == CplTokenId.Bin)
            {
                foreach (char digit in digits.Substring(2))
                {
                    // Checking before the doubling keeps value * 2 + 1 within int: 1073741823 is
                    // still allowed and yields 2147483647.
                    if (digit != '0' && digit != '1' || value > int.MaxValue / 2)
                        throw new SyntaxErrorException();
                    value = value * 2 + (digit - '0');
                }
            }
            else
            {
                double real;
                // Only digits and a decimal point are accepted, with no sign or exponent; e.g.
                // "3.9" parses as 3.9 and is truncated to 3.
                if (!double.TryParse(digits, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out real) || real >= 2147483648.0)
                    throw new SyntaxErrorException();
                value = (int)real;
            }
            return value;
        }

        /// <summary>
        /// Each binary operator token with its OperatorType and precedence (higher binds tighter, as in C).
        /// </summary>
        private static readonly int[,] BinaryOperators =
        {
            { CplTokenId.BooleanOr, (int)OperatorType.BooleanOr, 1 },
            { CplTokenId.BooleanXor, (int)OperatorType.BooleanXor, 1 },
            { CplTokenId.BooleanAnd, (int)OperatorType.BooleanAnd, 2 },
            { CplTokenId.BinaryOr, (int)OperatorType.BinaryOr, 3 },
            { CplTokenId.BinaryXor, (int)OperatorType.BinaryXor, 4 },
            { CplTokenId.BinaryAnd, (int)OperatorType.BinaryAnd, 5 },
            { CplTokenId.EqualTo, (int)OperatorType.Equality, 6 },
            { CplTokenId.NotEqualTo, (int)OperatorType.Inequality, 6 },
            { CplTokenId.GreaterThan, (int)OperatorType.Greater, 7 },
            { CplTokenId.GreaterThanOrEqualTo, (int)OperatorType.GreaterEqual, 7 },
            { CplTokenId.LessThan, (int)OperatorType.Lower, 7 },
            { CplTokenId.LessThanOrEqualTo, (int)OperatorType.LowerEqual, 7 },
            { CplTokenId.ShiftLeft, (int)OperatorType.LeftShift, 8 },
            { CplTokenId.ShiftRight, (int)OperatorType.RightShift, 8 },
            { CplTokenId.Add, (int)OperatorType.Addition, 9 },
            { CplTokenId.Subtract, (int)OperatorType.Subtraction, 9 },
            { CplTokenId.Multiply, (int)OperatorType.Multiplication, 10 },
            { CplTokenId.ForwardSlash, (int)OperatorType.Division, 10 },
            { CplTokenId.Modulo, (int)OperatorType.Modulo, 10 },
            { CplTokenId.Period, (int)OperatorType.BitAccess, 11 }
        };

        /// <summary>
        /// Gets the precedence of the current token as a binary operator, 0 when it is none.
        /// </summary>
        private int BinaryOperator(out OperatorType operatorType)
        {
            // A linear scan that stops at the first row whose token id matches the current token.
            for (int i = 0; i < BinaryOperators.GetLength(0); i++)
            {
                if (BinaryOperators[i, 0] == token.ID)
                {
                    operatorType = (OperatorType)BinaryOperators[i, 1];
                    return BinaryOperators[i, 2];
                }
            }
            operatorType = OperatorType.None;
            return 0;
        }

        #endregion
    }
}
