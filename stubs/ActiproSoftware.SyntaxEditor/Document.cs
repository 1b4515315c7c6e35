// Stand-in for the commercial editor library's parsing framework: the document, its text, tokens and parse data.
using System.Collections.Generic;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// A text with a language. The tokens are lexed on first use after each change; the semantic
    /// parse runs on every change of the text or the language.
    /// </summary>
    public partial class Document
    {
        private string text = "";
        private MergableSyntaxLanguage language;
        private List<IToken> tokens;

        /// <summary>
        /// Gets or sets the whole text. Setting it drops the cached tokens, re-runs the semantic
        /// parse and then calls OnTextChanged. A null text is stored as "".
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                Reparse();
                OnTextChanged();
            }
        }

        /// <summary>
        /// Gets or sets the language that lexes and parses the text.
        /// </summary>
        public MergableSyntaxLanguage Language
        {
            get { return language; }
            set
            {
                language = value;
                Reparse();
            }
        }

        /// <summary>
        /// Gets every token of the text in order, from the language's lexer (empty without a language).
        /// </summary>
        public IList<IToken> Tokens
        {
            get
            {
                if (tokens == null)
                {
                    tokens = new List<IToken>();
                    if (language != null)
                    {
                        MergableLexicalParserManager manager = new MergableLexicalParserManager(language, new StringTextBufferReader(text));
                        while (!manager.TextBufferReader.IsAtEnd)
                            tokens.Add(manager.GetNextToken());
                    }
                }
                return tokens;
            }
        }

        /// <summary>
        /// Gets or sets the result of the language's semantic parse (null without a language).
        /// </summary>
        public object SemanticParseData { get; set; }

        /// <summary>
        /// Called at the end of the Text setter.
        /// </summary>
        partial void OnTextChanged();

        private void Reparse()
        {
            tokens = null;
            SemanticParseData = null;
            if (language != null)
                language.PerformSemanticParse(this);
        }
    }
}
