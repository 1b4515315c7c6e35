using System.Drawing;
using ActiproSoftware.SyntaxEditor;

namespace MideTo.CplAddon
{
    /// <summary>
    /// The CPL language: CplLexicalParser in one default lexical state, a colour per token class,
    /// and a semantic parse that puts a CompilationUnit into the document's SemanticParseData.
    /// </summary>
    class CplSyntaxLanguage : MergableSyntaxLanguage
    {
        public CplSyntaxLanguage()
        {
            this.DefaultLexicalState = new LexicalState(CplTokenId.Invalid);
            this.LexicalParser = new CplLexicalParser(false);
            this.DocumentEndTokenID = CplTokenId.DocumentEnd;
        }

        /// <summary>
        /// Gets the colour of a token class: keyword, comment, string / text / char, number,
        /// system function, constant; identifiers and everything else are black.
        /// </summary>
        public override Color GetTokenColor(int tokenId)
        {
            switch (tokenId)
            {
                case CplTokenId.Comment:
                case CplTokenId.MultiLineComment:
                    return Color.Green;
                case CplTokenId.String:
                case CplTokenId.Text:
                case CplTokenId.ConstCharacter:
                    return Color.Brown;
                case CplTokenId.Number:
                case CplTokenId.Hex:
                case CplTokenId.Bin:
                    return Color.DarkOrange;
                case CplTokenId.System:
                    return Color.DarkCyan;
                case CplTokenId.Constant:
                    return Color.Purple;
            }
            if (tokenId >= CplTokenId.If && tokenId <= CplTokenId.StringType)
                return Color.Blue;
            return Color.Black;
        }

        /// <summary>
        /// Parses the document's text through CplRecursiveDescentLexicalParser and CplSemanticParser.
        /// </summary>
        public override void PerformSemanticParse(Document document)
        {
            MergableLexicalParserManager manager = new MergableLexicalParserManager(this, new StringTextBufferReader(document.Text));
            CplSemanticParser parser = new CplSemanticParser(new CplRecursiveDescentLexicalParser(this, manager), document.Text);
            document.SemanticParseData = parser.Parse();
        }
    }
}
