// Stand-in for the commercial editor library's parsing framework: text reader, lexical states and tokens.
using System;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// Reads a text one character at a time, forwards and back.
    /// </summary>
    public interface ITextBufferReader
    {
        int Offset { get; set; }
        int Length { get; }
        bool IsAtEnd { get; }
        char Read();
        char Peek();
        char Peek(int distance);
        void ReadReverse();
        string GetSubstring(int offset, int length);
    }

    /// <summary>
    /// A reader over a string. Reading at the end gives '\0' and does not move.
    /// </summary>
    public class StringTextBufferReader : ITextBufferReader
    {
        private readonly string text;
        private int offset;

        public StringTextBufferReader(string text)
        {
            this.text = text ?? "";
        }

        /// <summary>
        /// Gets or sets the offset of the next character, kept within 0 and Length.
        /// </summary>
        public int Offset
        {
            get { return offset; }
            set { offset = Math.Max(0, Math.Min(text.Length, value)); }
        }

        public int Length
        {
            get { return text.Length; }
        }

        public bool IsAtEnd
        {
            get { return offset >= text.Length; }
        }

        public char Read()
        {
            return offset < text.Length ? text[offset++] : '\0';
        }

        public char Peek()
        {
            return Peek(1);
        }

        /// <summary>
        /// Peek(1) is the next character, Peek(2) the one after it; '\0' past the end.
        /// </summary>
        public char Peek(int distance)
        {
            int i = offset + distance - 1;
            return i >= 0 && i < text.Length ? text[i] : '\0';
        }

        public void ReadReverse()
        {
            if (offset > 0)
                offset--;
        }

        public string GetSubstring(int offset, int length)
        {
            return text.Substring(offset, length);
        }
    }

    public enum MatchType
    {
        NoMatch,
        ExactMatch
    }

    [Flags]
    public enum LexicalParseFlags
    {
        None = 0,
        EndOfLexicalState = 1
    }

    /// <summary>
    /// A lexical state; tokens that match no rule in it take its DefaultTokenID.
    /// </summary>
    public interface ILexicalState
    {
        int DefaultTokenID { get; }
    }

    public class LexicalState : ILexicalState
    {
        public LexicalState(int defaultTokenID)
        {
            DefaultTokenID = defaultTokenID;
        }

        public int DefaultTokenID { get; private set; }
    }

    /// <summary>
    /// What a lexer found for one token: its lexical state and ID.
    /// </summary>
    public interface ITokenLexicalParseData
    {
        ILexicalState LexicalState { get; }
        int TokenID { get; }
    }

    public class LexicalStateAndIDTokenLexicalParseData : ITokenLexicalParseData
    {
        public LexicalStateAndIDTokenLexicalParseData(ILexicalState lexicalState, byte tokenID)
        {
            LexicalState = lexicalState;
            TokenID = tokenID;
        }

        public ILexicalState LexicalState { get; private set; }
        public int TokenID { get; private set; }
    }

    /// <summary>
    /// A language's lexer. GetNextTokenLexicalParseData reads one token and leaves the reader just
    /// past it; GetLexicalStateDefaultTokenLexicalParseData is used when that finds nothing.
    /// </summary>
    public interface IMergableLexicalParser
    {
        MatchType GetNextTokenLexicalParseData(ITextBufferReader reader, ILexicalState lexicalState, out ITokenLexicalParseData lexicalParseData);
        ITokenLexicalParseData GetLexicalStateDefaultTokenLexicalParseData(ITextBufferReader reader, ILexicalState lexicalState);
    }

    public interface IToken
    {
        int StartOffset { get; }
        int EndOffset { get; }
        int ID { get; }
        ILexicalState LexicalState { get; }
        bool HasFlag(LexicalParseFlags flag);
    }

    public class MergableToken : IToken
    {
        public MergableToken(int startOffset, int endOffset, int id, ILexicalState lexicalState)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
            ID = id;
            LexicalState = lexicalState;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public int ID { get; private set; }
        public ILexicalState LexicalState { get; private set; }

        public bool HasFlag(LexicalParseFlags flag)
        {
            return flag == LexicalParseFlags.None;
        }
    }
}
