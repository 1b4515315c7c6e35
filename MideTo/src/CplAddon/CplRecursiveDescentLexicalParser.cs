/*
 * Wraps the merged lexical parser manager for the grammar parser: it filters the raw token stream
 * in GetNextTokenCore and ends it with a document-end token.
 */
using ActiproSoftware.SyntaxEditor.ParserGenerator;
using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon
{
    class CplRecursiveDescentLexicalParser : MergableRecursiveDescentLexicalParser
    {
        public CplRecursiveDescentLexicalParser(CplSyntaxLanguage language, MergableLexicalParserManager manager)
            : base(language, manager)
        {
        }

        // Skips whitespace, line ends and comments in the default lexical state
        // and returns tokens that end another lexical state.
        protected override IToken GetNextTokenCore()
        {
            IToken tokenRetrieved;
            int offset = TextBufferReader.Offset;
            while (!IsAtEnd)
            {
                // Tokens inside a nested lexical state that lack EndOfLexicalState are discarded,
                // just like trivia.
                tokenRetrieved = (Manager.GetNextToken());
                if (tokenRetrieved.LexicalState == Language.DefaultLexicalState)
                    switch (tokenRetrieved.ID)
                    {
                        case CplTokenId.Whitespace:
                        case CplTokenId.Comment:
                        case CplTokenId.EndOfLine:
                        case CplTokenId.MultiLineComment:
                            break;
                        default:
                            return (tokenRetrieved);
                    }
                else //End of Current Lexical State
                    if (tokenRetrieved.HasFlag(LexicalParseFlags.EndOfLexicalState))
                        return tokenRetrieved;

                // Advanced after each discarded token so the end token is placed after the last
                // one consumed.
                offset = TextBufferReader.Offset;
            }
            // The document-end token takes the lexical state of the current Token when there is
            // one, else the default state.
            if (Token != null)
                return Language.CreateDocumentEndToken(offset, Token.LexicalState);
            else
                return Language.CreateDocumentEndToken(offset, Language.DefaultLexicalState);
        }
    }
}
