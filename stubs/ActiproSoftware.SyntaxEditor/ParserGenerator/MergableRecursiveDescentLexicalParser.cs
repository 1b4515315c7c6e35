// Stand-in for the commercial editor library's parsing framework: the token feed of a recursive-descent parser.

namespace ActiproSoftware.SyntaxEditor.ParserGenerator
{
    /// <summary>
    /// Feeds a semantic parser, one at a time, the tokens that a subclass's GetNextTokenCore picks.
    /// </summary>
    public abstract class MergableRecursiveDescentLexicalParser
    {
        protected MergableRecursiveDescentLexicalParser(MergableSyntaxLanguage language, MergableLexicalParserManager manager)
        {
            Language = language;
            Manager = manager;
        }

        protected MergableSyntaxLanguage Language { get; private set; }

        protected MergableLexicalParserManager Manager { get; private set; }

        protected ITextBufferReader TextBufferReader
        {
            get { return Manager.TextBufferReader; }
        }

        protected bool IsAtEnd
        {
            get { return TextBufferReader.IsAtEnd; }
        }

        /// <summary>
        /// Gets the current token (null before the first GetNextToken).
        /// </summary>
        public IToken Token { get; private set; }

        /// <summary>
        /// Moves to the next token and returns it. After the text, that is a document end token.
        /// </summary>
        public IToken GetNextToken()
        {
            Token = GetNextTokenCore();
            return Token;
        }

        /// <summary>
        /// Reads the next token for the parser from the manager.
        /// </summary>
        protected abstract IToken GetNextTokenCore();
    }
}
