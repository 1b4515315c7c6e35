/*
 * Tests for the CPL language add-on. Parse builds a SyntaxEditor Document with the shared
 * Data.Language, which fills Tokens when the text is lexed and leaves a CompilationUnit in
 * SemanticParseData. Tokens and TextOf turn tokens and AST nodes back into slices of the source,
 * so the expectations are written as text. The first test registers a system function and a
 * constant in the static Data before lexing, so those words lex as System and Constant. After
 * ClearSystemFunc, the function name lexes as a plain identifier again while the constant keeps
 * its class. Because Data is static, these registrations are seen by any test that lexes while
 * they are in place.
 */
using System.Linq;
using ActiproSoftware.SyntaxEditor;
using MideTo;
using MideTo.CplAddon;
using MideTo.CplAddon.Ast;
using Xunit;

namespace Tests
{
    public class CplTests
    {
        /// <summary>
        /// Returns a document whose Tokens and SemanticParseData the tests read straight away; the
        /// initializer assigns Language before Text.
        /// </summary>
        private static Document Parse(string source)
        {
            return new Document { Language = Data.Language, Text = source };
        }

        /// <summary>
        /// The tokens of the document that are not whitespace, as "ID:text".
        /// </summary>
        private static string[] Tokens(Document document)
        {
            // Whitespace tokens are dropped, but EndOfLine tokens stay because they have their own
            // id. In "CplBeep CPL_MAX IF", IF has StartOffset 16 and EndOffset 18, so
            // Substring(16, 2) gives "IF".
            return document.Tokens.Where(t => t.ID != CplTokenId.Whitespace)
                .Select(t => t.ID + ":" + document.Text.Substring(t.StartOffset, t.EndOffset - t.StartOffset)).ToArray();
        }

        /// <summary>
        /// The end offset is exclusive, so the slice is exactly the span the parser gave the node;
        /// the tests use it to check where statements start and end.
        /// </summary>
        private static string TextOf(string source, IAstNode node)
        {
            return source.Substring(node.TextRange.StartOffset, node.TextRange.EndOffset - node.TextRange.StartOffset);
        }

        [Fact]
        public void LexesEveryTokenClassWithRegisteredNames()
        {
            // Both registrations must succeed before the text is lexed, because the lexer classes
            // CplBeep and CPL_MAX by their registered names.
            Assert.True(Data.AddSystemFunc("CplBeep", "freq, ms", "beeps"));
            Assert.True(Data.AddConstant("CPL_MAX"));
            // The source holds one token of each class, including an escaped quote inside a
            // string, a T-prefixed text literal, a line comment ended by a newline, and a block
            // comment that spans a newline.
            string source = "CplBeep CPL_MAX IF x_1 12.5 0x1F 0b101 \"s\\\"\" T\"t\" 'c' // c\n/* m\n */"
                + "== != <= << >= >> < > && || & | ^ ~ ! ++ -- + - * / % = += , ( ) { } [ ] : . ; #3 @";
            Document document = Parse(source);
            // The last token must end at source.Length, which shows the lexer covers the whole
            // input with no gap at the end.
            Assert.Equal(source.Length, document.Tokens.Last().EndOffset);
            // The list shows longest-match lexing: "==" lexes as one token rather than two "=",
            // and "<<" and "++" beat "<" and "+". Both "=" and "+=" give CompoundAssignment, and
            // "@", which no rule matches, becomes Invalid.
            Assert.Equal(new[]
            {
                CplTokenId.System + ":CplBeep", CplTokenId.Constant + ":CPL_MAX", CplTokenId.If + ":IF",
                CplTokenId.Identifier + ":x_1", CplTokenId.Number + ":12.5", CplTokenId.Hex + ":0x1F",
                CplTokenId.Bin + ":0b101", CplTokenId.String + ":\"s\\\"\"", CplTokenId.Text + ":T\"t\"",
                CplTokenId.ConstCharacter + ":'c'", CplTokenId.Comment + ":// c", CplTokenId.EndOfLine + ":\n",
                "7:/* m\n */", CplTokenId.EqualTo + ":==", CplTokenId.NotEqualTo + ":!=",
                CplTokenId.LessThanOrEqualTo + ":<=", CplTokenId.ShiftLeft + ":<<", CplTokenId.GreaterThanOrEqualTo + ":>=",
                CplTokenId.ShiftRight + ":>>", CplTokenId.LessThan + ":<", CplTokenId.GreaterThan + ":>",
                CplTokenId.BooleanAnd + ":&&", CplTokenId.BooleanOr + ":||", CplTokenId.BinaryAnd + ":&",
                CplTokenId.BinaryOr + ":|", CplTokenId.BinaryXor + ":^", CplTokenId.BinaryNot + ":~",
                CplTokenId.BooleanNot + ":!", CplTokenId.Increment + ":++", CplTokenId.Decrement + ":--",
                CplTokenId.Add + ":+", CplTokenId.Subtract + ":-", CplTokenId.Multiply + ":*",
                CplTokenId.ForwardSlash + ":/", CplTokenId.Modulo + ":%", CplTokenId.CompoundAssignment + ":=",
                CplTokenId.CompoundAssignment + ":+=", CplTokenId.Comma + ":,", CplTokenId.OpenParen + ":(",
                CplTokenId.CloseParen + ":)", CplTokenId.OpenCurly + ":{", CplTokenId.CloseCurly + ":}",
                CplTokenId.OpenSquareBracket + ":[", CplTokenId.CloseSquareBracket + ":]", CplTokenId.Colon + "::",
                CplTokenId.Period + ":.", CplTokenId.SemiColon + ":;", CplTokenId.OldNamedValue + ":#3",
                CplTokenId.Invalid + ":@"
            }, Tokens(document));

            // Clearing also empties CompilationUnit.Functions; the constant registration is left
            // alone.
            Assert.True(Data.ClearSystemFunc());
            Assert.Empty(Data.CompilationUnit.Functions);
            // Assigning the same text again makes the document lex anew. CplBeep is no longer
            // known, so it becomes an Identifier, while CPL_MAX stays a Constant.
            document.Text = source;
            Assert.Equal(CplTokenId.Identifier + ":CplBeep", Tokens(document)[0]);
            Assert.Equal(CplTokenId.Constant + ":CPL_MAX", Tokens(document)[1]);
        }

        [Fact]
        public void ParsesIfElseWithSwitchIntoCollapsibleNodes()
        {
            // An if block holds a switch with two case labels and a default, and is followed by an
            // else-if without braces and a plain else block.
            string source = "if (a == 1)\n{\n    switch (b)\n    {\n        case 1: x = 2; break;\n"
                + "        case 'a': Beep(1, 2);\n        default: return;\n    }\n}\nelse if (b) x = -1 + 2 * 0x3;\nelse\n{\n    y += 3;\n}";
            CompilationUnit unit = (CompilationUnit)Parse(source).SemanticParseData;
            IfStatement ifStatement = Assert.IsType<IfStatement>(Assert.Single(unit.Statements));
            // The if statement's range covers the whole source, so both else branches belong to it
            // rather than standing as separate statements.
            Assert.Equal(source, TextOf(source, ifStatement));
            Assert.Equal(OperatorType.Equality, Assert.IsType<BinaryExpression>(ifStatement.Expression).OperatorType);
            SwitchStatement switchStatement = Assert.IsType<SwitchStatement>(Assert.Single(ifStatement.Statements));
            Assert.StartsWith("switch (b)", TextOf(source, switchStatement));
            Assert.EndsWith("return;\n    }", TextOf(source, switchStatement));
            Assert.IsType<SimpleName>(switchStatement.Expression);
            // Each switch label becomes a BlockStatement whose range runs from its keyword to the
            // end of its last statement, not up to the next label.
            BlockStatement[] labels = switchStatement.Statements.Cast<BlockStatement>().ToArray();
            Assert.Equal(new[] { "case 1: x = 2; break;", "case 'a': Beep(1, 2);", "default: return;" }, labels.Select(l => TextOf(source, l)));
            Assert.IsType<CaseStatement>(labels[0]);
            Assert.IsType<CaseStatement>(labels[1]);
            Assert.IsType<DefaultStatement>(labels[2]);
            Assert.IsType<NumberExpression>(((CaseStatement)labels[0]).Expression);
            Assert.Equal(new[] { SimpleNodeType.SwitchStatement, SimpleNodeType.CaseStatement, SimpleNodeType.DefaultStatement },
                new[] { switchStatement.NodeType, labels[0].NodeType, labels[2].NodeType });
            // In "x = 2; break;", the break parses as the second statement, an EmptyStatement.
            Assert.IsType<EmptyStatement>(labels[0].Statements.ElementAt(1));
            // Beep is not registered as a system function, yet the call still parses as a
            // FunctionAccessExpression.
            Assert.IsType<FunctionAccessExpression>(labels[1].Statements.Last());
            Assert.IsType<ReturnStatement>(Assert.Single(labels[2].Statements));
            ElseStatement[] elses = ifStatement.ElseStatements.Cast<ElseStatement>().ToArray();
            Assert.Equal(new[] { "else if (b) x = -1 + 2 * 0x3;", "else\n{\n    y += 3;\n}" }, elses.Select(e => TextOf(source, e)));
            Assert.IsType<SimpleName>(elses[0].Expression);
            // Only else-if branches carry a condition; the final else has a null Expression.
            Assert.Null(elses[1].Expression);
            // -1 + 2 * 0x3 parses as (-1) + (2 * 0x3): addition sits at the root, negation binds
            // to the 1, and multiplication binds tighter than addition.
            BinaryExpression sum = Assert.IsType<BinaryExpression>(Assert.IsType<AssignmentStatement>(Assert.Single(elses[0].Statements)).Expression);
            Assert.Equal(OperatorType.Addition, sum.OperatorType);
            Assert.IsType<NegativeExpression>(sum.LeftExpression);
            Assert.Equal(OperatorType.Multiplication, Assert.IsType<BinaryExpression>(sum.RightExpression).OperatorType);
            AssignmentStatement assignment = Assert.IsType<AssignmentStatement>(Assert.Single(elses[1].Statements));
            // "y += 3" is an AssignmentStatement whose OperatorType is Addition.
            Assert.Equal(OperatorType.Addition, assignment.OperatorType);
            // Every if, switch, label and else node reports itself collapsible.
            Assert.All(new IAstNode[] { ifStatement, switchStatement, labels[0], labels[1], labels[2], elses[0], elses[1] },
                node => Assert.True(((ICollapsibleNode)node).IsCollapsible));

            // On bad input the parser recovers. "x = ;" is dropped whole and parsing resumes at "y
            // = 2;". Inside the if block the broken "z = (1;" is dropped and "w = 1;" is kept.
            source = "x = ;\ny = 2;\nif (a) { z = (1; w = 1; }";
            unit = (CompilationUnit)Parse(source).SemanticParseData;
            Assert.Equal(new[] { "y = 2;", "if (a) { z = (1; w = 1; }" }, unit.Statements.Select(s => TextOf(source, s)));
            Assert.Equal("w = 1;", TextOf(source, Assert.Single(((IfStatement)unit.Statements.ElementAt(1)).Statements)));

            // Integer literals above int.MaxValue are rejected. 99999999999, 0x80000000
            // (2147483648) and a binary 1 followed by 31 zeros (also 2^31) each drop their
            // statement. Only 0x7FFFFFFF (2147483647) remains.
            source = "a = 99999999999; b = 0x80000000; c = 0b1" + new string('0', 31) + "; d = 0x7FFFFFFF;";
            unit = (CompilationUnit)Parse(source).SemanticParseData;
            Assert.Equal("d = 0x7FFFFFFF;", TextOf(source, Assert.Single(unit.Statements)));
        }

        [Fact]
        public void LexerRules_TextPrefixUnterminatedStringBinaryAndNumberEnds()
        {
            // A T directly followed by a quote starts a text literal; a lone T or Tx is an
            // ordinary identifier.
            Assert.Equal(new[] { CplTokenId.Text + ":T\"a b\"", CplTokenId.Identifier + ":T", CplTokenId.Identifier + ":Tx" },
                Tokens(Parse("T\"a b\" T Tx")));
            // A string not closed before the end of the line leaves only its opening quote as
            // Invalid, and the rest lexes as normal tokens.
            Assert.Equal(new[] { CplTokenId.Invalid + ":\"", CplTokenId.Identifier + ":ab", CplTokenId.EndOfLine + ":\n", CplTokenId.Identifier + ":c" },
                Tokens(Parse("\"ab\nc")));
            // Binary digits stop at the first digit other than 0 or 1, so "0b102" splits into 0b10
            // and the number 2.
            Assert.Equal(new[] { CplTokenId.Bin + ":0b10", CplTokenId.Number + ":2" }, Tokens(Parse("0b102")));
            // A number takes at most one decimal point; a second period starts a new token.
            Assert.Equal(new[] { CplTokenId.Number + ":1.2", CplTokenId.Period + ":.", CplTokenId.Number + ":3" }, Tokens(Parse("1.2.3")));
        }
    }
}
