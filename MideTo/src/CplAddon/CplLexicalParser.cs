/*
 * Splits source text into tokens one at a time. GetNextTokenLexicalParseData reads the first
 * character, branches on it, and hands longer forms to the Parse* helpers. Those helpers advance
 * the same reader and return a CplTokenId value, or 0 when the text doesn't form a token. A
 * nonzero ID becomes an ExactMatch; 0 rewinds the reader to the token start and reports NoMatch.
 * Words are classified against the system functions and constants registered in Data, and against
 * the keyword table built once in the constructor.
 */
using ActiproSoftware.SyntaxEditor;
using System;
using System.Collections;
using System.Windows.Forms;

namespace MideTo.CplAddon
{
    class CplLexicalParser : IMergableLexicalParser
    {
        /// <summary>
        /// Set once per instance; decides whether ParseIdentifier lowercases a word before the
        /// keyword lookup.
        /// </summary>
        private bool caseSensitive;
        /// <summary>
        /// Maps lowercased keyword text to its token ID, held as a boxed int. The Hashtable indexer
        /// returns null for an absent key, which is how ParseIdentifier detects a non-keyword
        /// without an exception.
        /// </summary>
        private Hashtable keywords = new Hashtable();

        public CplLexicalParser(bool caseSensitive)
        {
            this.caseSensitive = caseSensitive;

            // Keyword IDs run from CplTokenId.If to StringType. Keys are stored lowercased,
            // so when caseSensitive is true only the all-lowercase spelling of a keyword matches.
            for (int i = CplTokenId.If; i <= CplTokenId.StringType; i++)
            {
                // This will work with simple tokens that are in simple languages
                keywords.Add(CplTokenId.GetTokenKey(i).ToLowerInvariant(), i);
            }
        }

        /// <summary>
        /// Used for text no pattern claims: it consumes exactly one character and tags it with the
        /// lexical state's default token ID.
        /// </summary>
        public ITokenLexicalParseData GetLexicalStateDefaultTokenLexicalParseData(ITextBufferReader reader, ILexicalState lexicalState)
        {
            reader.Read();
            return new LexicalStateAndIDTokenLexicalParseData(lexicalState, (byte)lexicalState.DefaultTokenID);
        }

        public MatchType GetNextTokenLexicalParseData(ITextBufferReader reader, ILexicalState lexicalState, out ITokenLexicalParseData lexicalParseData)
        {
            int tokenID = 0;
            int startOffset = reader.Offset;
            char ch = reader.Read();

            // Handle Identifier
            if ((char.IsLetter(ch) && ch!='T') || ((ch == '_') || ((ch == 'T')&&reader.Peek()!='"') ))
            {
                // Reached for any letter, for '_', and for a 'T' not followed by a double quote. A
                // 'T' followed by '"' falls through to the switch and is read by ParseText.
                // char.IsLetter accepts Unicode letters, not only ASCII.
                tokenID = this.ParseIdentifier(reader, ch);
            }

            else if (ch != '\n' && char.IsWhiteSpace(ch))
            {
                // Collapses a run of whitespace into one token but stops before '\n', so each line
                // end becomes its own EndOfLine token. In "\r\n" the '\r' joins the whitespace
                // run.
                while (reader.Peek() != '\n' && char.IsWhiteSpace( reader.Peek()) )
                    reader.Read();
                tokenID = CplTokenId.Whitespace;
            }
            // Handle Operators, Symbols and Miscellaneous
            else
            {
                // 0 is the no-match value, left in place by every branch below when nothing fits,
                // for example a lone '$' or '@'.
                tokenID = 0;
                switch (ch)
                {
                    case ',':
                        tokenID = CplTokenId.Comma;
                        break;

                    case '(':
                        tokenID = CplTokenId.OpenParen;
                        break;

                    case ')':
                        tokenID = CplTokenId.CloseParen;
                        break;

                    case ':':
                        tokenID = CplTokenId.Colon;
                        break;

                    case ';':
                        tokenID = CplTokenId.SemiColon;
                        break;

                    case '\n':
                        tokenID = CplTokenId.EndOfLine;
                        break;

                    case '{':
                        tokenID = CplTokenId.OpenCurly;
                        break;

                    case '}':
                        tokenID = CplTokenId.CloseCurly;
                        break;

                    case '[':
                        tokenID = CplTokenId.OpenSquareBracket;
                        break;

                    case ']':
                        tokenID = CplTokenId.CloseSquareBracket;
                        break;
                    case '.':
                        tokenID = CplTokenId.Period;
                        break;
                    case '/':
                        // A lone '/' stays ForwardSlash unless the next character starts a comment
                        // or forms '/='. The comment helpers are entered with that second
                        // character still unread.
                        tokenID = CplTokenId.ForwardSlash;

                        switch (reader.Peek())
                        {
                            case '/':
                                tokenID = this.ParseSingleLineComment(reader);
                                break;

                            case '*':
                                tokenID = this.ParseMultiLineComment(reader);
                                break;

                            case '=':
                                reader.Read();
                                tokenID = CplTokenId.CompoundAssignment;
                                break;
                        }
                        break;

                    case '>':
                        // At most one extra character is taken, so ">>=" lexes as ShiftRight
                        // followed by a separate '=' CompoundAssignment token.
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.GreaterThanOrEqualTo;
                        }
                        else if (reader.Peek() == '>')
                        {
                            reader.Read();
                            tokenID = CplTokenId.ShiftRight;
                        }
                        else
                        {
                            tokenID = CplTokenId.GreaterThan;
                        }
                        break;

                    case '<':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.LessThanOrEqualTo;
                        }
                        else if (reader.Peek() == '<')
                        {
                            reader.Read();
                            tokenID = CplTokenId.ShiftLeft;
                        }
                        else
                        {
                            tokenID = CplTokenId.LessThan;
                        }
                        break;

                    case '=':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.EqualTo;
                        }
                        else
                        {
                            // A single '=' gets the same CompoundAssignment ID as '+=', '/=' and
                            // the other op-equals forms, so token IDs alone don't separate them.
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        break;

                    case '!':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.NotEqualTo;
                        }
                        else
                        {
                            tokenID = CplTokenId.BooleanNot;
                        }
                        break;

                    case '~':
                        tokenID = CplTokenId.BinaryNot;
                        break;
                    // '|=' and '||' are tried before a lone '|' becomes BinaryOr; the '&' case
                    // below follows the same pattern.
                    case '|':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        else if(reader.Peek()=='|')
                        {
                            reader.Read();
                            tokenID = CplTokenId.BooleanOr;
                        }
                        else
                        {
                            tokenID = CplTokenId.BinaryOr;

                        }
                        break;
                    case '&':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        else if (reader.Peek() == '&')
                        {
                            reader.Read();
                            tokenID = CplTokenId.BooleanAnd;
                        }
                        else
                        {
                            tokenID = CplTokenId.BinaryAnd;

                        }
                        break;

                    case '^':
                        // Here the doubled form '^^' is the boolean operator, and only '^^=' is a
                        // compound assignment. A single '^' followed by '=' gives BinaryXor and
                        // then a separate '=' token.
                        if (reader.Peek() == '^')
                        {
                            reader.Read();
                            if (reader.Peek() == '=')
                            {
                                reader.Read();
                                tokenID = CplTokenId.CompoundAssignment;
                            }
                            else
                            {
                                tokenID = CplTokenId.BooleanXor;
                            }
                        }
                        else
                        {
                            tokenID = CplTokenId.BinaryXor;

                        }
                        break;

                    case '+':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        else if (reader.Peek() == '+')
                        {
                            // '++' and '--' are single tokens, so "a+++b" reads as Identifier,
                            // Increment, Add, Identifier.
                            reader.Read();
                            tokenID = CplTokenId.Increment;
                        }
                        else
                        {
                            tokenID = CplTokenId.Add;
                        }
                        break;

                    case '-':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        else if (reader.Peek() == '-')
                        {
                            reader.Read();
                            tokenID = CplTokenId.Decrement;
                        }
                        else
                        {
                            tokenID = CplTokenId.Subtract;
                        }
                        break;

                    case '*':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        else
                        {
                            tokenID = CplTokenId.Multiply;
                        }
                        break;

                    case '%':
                        if (reader.Peek() == '=')
                        {
                            reader.Read();
                            tokenID = CplTokenId.CompoundAssignment;
                        }
                        else
                        {
                            tokenID = CplTokenId.Modulo;
                        }
                        break;

                    case '#':
                        // The character right after '#' is taken unchecked, then any digits
                        // follow.
                        tokenID = this.ParseOldVarNumber(reader);
                        break;
                    case 'T':
                        // Always true here, because a 'T' without a following quote was already
                        // taken by the identifier branch.
                        if (reader.Peek() == '\"')
                        {
                            tokenID = this.ParseText(reader);
                        }
                        break;
                    case '\'':
                        // The opening apostrophe is already consumed; ParseConstCharacter returns
                        // 0 unless one plain or backslash-escaped character and a closing
                        // apostrophe follow.
                        tokenID = this.ParseConstCharacter(reader);
                        break;

                    case '\"':
                        // The opening quote was consumed by the Read at the top of the method.
                        tokenID = this.ParseString(reader);
                        break;

                    case '0':
                        // For the 0x and 0b prefixes this case consumes the letter, and the helper
                        // then takes one more character unchecked before its digit loop. For
                        // "0x1F", the '1' is read there and the 'F' in the loop.
                        if (reader.Peek() == 'x')
                        {
                            reader.Read();
                            tokenID = this.ParseHexNumber(reader);
                        }
                        else if (reader.Peek() == 'b')
                        {
                            reader.Read();
                            tokenID = this.ParseBinNumber(reader);
                        }
                        else
                        {
                            tokenID = this.ParseNumber(reader, ch);
                        }
                        break;

                    default:
                        // Digits 1 to 9; '0' has its own case so that prefixes can be checked.
                        if (ch >= '0' && ch <= '9')
                        {
                            tokenID = this.ParseNumber(reader, ch);
                        }
                        break;
                }
            }
            if ((tokenID != 0))
            {
                // The ID is narrowed to a byte for the parse data.
                lexicalParseData = new LexicalStateAndIDTokenLexicalParseData(lexicalState, (byte)tokenID);
                return MatchType.ExactMatch;
            }
            // No token was found. Step back over every character read since the top of this
            // method, including those a helper read, such as an unclosed literal's.
            while (reader.Offset > startOffset)
                reader.ReadReverse();
            lexicalParseData = null;
            return MatchType.NoMatch;
        }

        /// <summary>
        /// Reads the rest of a word whose first character the caller already consumed, then
        /// classifies it. The order is system function, then constant, then keyword, then plain
        /// Identifier. Words starting with '_' skip all lookups and are always Identifier. The Data
        /// dictionaries use the default exact-case string comparison even when the keyword lookup
        /// ignores case.
        /// </summary>
        protected virtual int ParseIdentifier(ITextBufferReader reader, char ch)
        {

            // Minus one so that the substring includes the character the caller already read.
            int startOffset = reader.Offset- 1;
            while (!reader.IsAtEnd)
            {
                char ch2 = reader.Read();
                if ((char.IsLetterOrDigit(ch2)) || (ch2 == '_'))
                    continue;
                // Steps back over the character that ended the word so the next call sees it. When
                // the buffer ends inside the word, the loop exits with nothing to undo.
                reader.ReadReverse();
                break;
            }
            if (char.IsLetter(ch))
            {
                if (Data.SysFunctions.ContainsKey(reader.GetSubstring(startOffset, reader.Offset - startOffset)))
                {
                    return CplTokenId.System;
                }
                if (Data.Constants.ContainsKey(reader.GetSubstring(startOffset, reader.Offset - startOffset)))
                {
                    return CplTokenId.Constant;
                }
                object keywordId;
                if (caseSensitive)
                {
                    keywordId = keywords[reader.GetSubstring(startOffset, reader.Offset - startOffset)];
                }
                else
                {
                    // Lowercasing the word here means any casing of a keyword matches its
                    // lowercased key.
                    keywordId = keywords[reader.GetSubstring(startOffset, reader.Offset - startOffset).ToLowerInvariant()];
                }
                
                if (keywordId != null)
                    return (int)keywordId;
            }
            return CplTokenId.Identifier;
        }

        protected virtual int ParseMultiLineComment(ITextBufferReader reader)
        {
            reader.Read();
            while (reader.Offset < reader.Length)
            {

                if (reader.Peek() == '*')
                {
                    // Only looks past the '*' when a character exists there; a '*' that is the
                    // buffer's final character is consumed and ends the comment.
                    if (reader.Offset + 1 < reader.Length)
                    {
                        if (reader.Peek(2) == '/')
                        {
                            reader.Read();
                            reader.Read();
                            break;
                        }
                    }
                    else
                    {
                        reader.Read();
                        break;
                    }
                }
                reader.Read();
            }
            // CplRecursiveDescentLexicalParser skips this ID together with Comment.
            return CplTokenId.MultiLineComment;
        }
        /// <summary>
        /// The first digit is already read. Digits may be followed by at most one '.' and more
        /// optional digits, so "3." is one Number. "1.2.3" lexes as Number "1.2", Period, Number
        /// "3".
        /// </summary>
        protected virtual int ParseNumber(ITextBufferReader reader, char ch)
        {
            while (char.IsNumber(reader.Peek()))
                reader.Read();
            if (reader.Peek() == '.')
            {
                reader.Read();
                while (char.IsNumber(reader.Peek()))
                    reader.Read();
            }
            return CplTokenId.Number;
        }

        /// <summary>
        /// For "#12", the '1' is consumed by the first Read and the '2' by the loop.
        /// </summary>
        protected virtual int ParseOldVarNumber(ITextBufferReader reader)
        {
            reader.Read();
            while (char.IsNumber(reader.Peek()))
                reader.Read();

            return CplTokenId.OldNamedValue;
        }

        /// <summary>
        /// Accepts digits and the letters a to f in either case, through char.ToLower.
        /// </summary>
        protected virtual int ParseHexNumber(ITextBufferReader reader)
        {
            reader.Read();
            while (char.IsNumber(reader.Peek()) || char.ToLower(reader.Peek()) >= 'a' && char.ToLower(reader.Peek()) <= 'f')
                reader.Read();
            return CplTokenId.Hex;
        }

        protected virtual int ParseBinNumber(ITextBufferReader reader)
        {

            reader.Read();
            // Only '0' and '1' continue the run. "0b102" takes '1' unchecked, then '0', and stops
            // before the '2', which starts a new Number.
            while (char.IsNumber( reader.Peek()) && (reader.Peek()=='1' ||reader.Peek()=='0'))
            {
                reader.Read();
            }
            return CplTokenId.Bin;
        }

        /// <summary>
        /// Entered with the second '/' unread. Consumes it and everything up to, but not including,
        /// the line's '\n', which then lexes as EndOfLine.
        /// </summary>
        protected virtual int ParseSingleLineComment(ITextBufferReader reader)
        {

            reader.Read();
            while (!reader.IsAtEnd && reader.Peek() != '\n')
                reader.Read();
            return CplTokenId.Comment;
        }

        /// <summary>
        /// Entered with 'T' consumed and '"' next. Reads that quote, then scans the rest of the
        /// line the same way ParseString does.
        /// </summary>
        protected virtual int ParseText(ITextBufferReader reader)
        {
            reader.Read();
            while (!reader.IsAtEnd && reader.Peek() != '\n')
            {
                if (reader.Peek() == '\"')
                {
                    reader.Read();
                    return CplTokenId.Text;
                }
                else if(reader.Peek()=='\\') 
                    reader.Read();
                reader.Read();

            }

            // No closing quote before the line or buffer ended; the caller rewinds to before the
            // 'T'.
            return 0;
        }

        /// <summary>
        /// Entered with the opening quote already consumed. Returns String at a closing quote on
        /// the same line.
        /// </summary>
        protected virtual int ParseString(ITextBufferReader reader)
        {
            while (!reader.IsAtEnd && reader.Peek() != '\n')
            {
                // A backslash consumes itself and the character after it, so an escaped quote
                // inside the literal doesn't close it.
                if (reader.Peek() == '\"')
                {
                    reader.Read();
                    return CplTokenId.String;
                }
                else if (reader.Peek() == '\\')
                    reader.Read();
                reader.Read();

            }

            // Unclosed on this line; 0 makes the caller rewind.
            return 0;
        }
        /// <summary>
        /// Accepts one character, or a backslash plus one character, then requires the closing
        /// apostrophe. 'a' and '\n' give ConstCharacter; 'ab' gives 0 and is rewound.
        /// </summary>
        protected virtual int ParseConstCharacter(ITextBufferReader reader)
        {
            if (reader.Peek() == '\\')
                reader.Read();
            reader.Read();
            if (reader.Peek() == '\'')
            {
                reader.Read();
                return CplTokenId.ConstCharacter;
            }
            else
                return 0;
        }
    }
}
