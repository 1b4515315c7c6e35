// Stand-in for the commercial editor library's parsing framework: the language and its lexer driver.
using System.Drawing;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// A language: its default lexical state, its lexer, token colours and semantic parse.
    /// </summary>
    public class MergableSyntaxLanguage
    {
        public ILexicalState DefaultLexicalState { get; protected set; }

        public IMergableLexicalParser LexicalParser { get; protected set; }

        /// <summary>
        /// Gets or sets the ID that CreateDocumentEndToken gives.
        /// </summary>
        public int DocumentEndTokenID { get; protected set; }

        /// <summary>
        /// Makes the empty token that marks the end of the text.
        /// </summary>
        public IToken CreateDocumentEndToken(int startOffset, ILexicalState lexicalState)
        {
            return new MergableToken(startOffset, startOffset, DocumentEndTokenID, lexicalState);
        }

        /// <summary>
        /// Gets the colour in which a token with this ID is drawn.
        /// </summary>
        public virtual Color GetTokenColor(int tokenId)
        {
            return Color.Black;
        }

        /// <summary>
        /// Parses the document's text and sets its SemanticParseData. Runs on each change of it.
        /// </summary>
        public virtual void PerformSemanticParse(Document document)
        {
        }
    }

    /// <summary>
    /// Drives the language's lexer over a reader, one token per call.
    /// </summary>
    public class MergableLexicalParserManager
    {
        public MergableLexicalParserManager(MergableSyntaxLanguage language, ITextBufferReader reader)
        {
            Language = language;
            TextBufferReader = reader;
        }

        public MergableSyntaxLanguage Language { get; private set; }

        public ITextBufferReader TextBufferReader { get; private set; }

        /// <summary>
        /// Reads the next token in the default lexical state. When the lexer finds none, or does
        /// not move, the reader goes back to the token start and the state's default token is
        /// taken. At the end, gives the document end token.
        /// </summary>
        public IToken GetNextToken()
        {
            ITextBufferReader reader = TextBufferReader;
            ILexicalState state = Language.DefaultLexicalState;
            int start = reader.Offset;
            if (reader.IsAtEnd)
                return Language.CreateDocumentEndToken(start, state);
            ITokenLexicalParseData data;
            if (Language.LexicalParser.GetNextTokenLexicalParseData(reader, state, out data) != MatchType.ExactMatch || reader.Offset <= start)
            {
                reader.Offset = start;
                data = Language.LexicalParser.GetLexicalStateDefaultTokenLexicalParseData(reader, state);
            }
            return new MergableToken(start, reader.Offset, data.TokenID, data.LexicalState);
        }
    }
}
