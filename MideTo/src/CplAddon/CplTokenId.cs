using System.Collections.Generic;
using System.Reflection;

namespace MideTo.CplAddon
{
    /// <summary>
    /// Token IDs of the CPL language. Zero is no token; the 17 keywords take 17 to 33 in a fixed
    /// order.
    /// </summary>
    internal class CplTokenId
    {
        public const int DocumentEnd = 1;
        /// <summary>
        /// The default lexical state's ID, for a character that no rule takes.
        /// </summary>
        public const int Invalid = 2;
        public const int Whitespace = 3;
        public const int EndOfLine = 4;
        public const int Comment = 5;
        public const int Identifier = 6;
        public const int MultiLineComment = 7;
        public const int Number = 8;
        public const int Hex = 9;
        public const int Bin = 10;
        public const int String = 11;
        public const int Text = 12;
        public const int ConstCharacter = 13;
        public const int System = 14;
        public const int Constant = 15;
        public const int OldNamedValue = 16;

        #region Keywords

        public const int If = 17;
        public const int Else = 18;
        public const int Switch = 19;
        public const int Case = 20;
        public const int Default = 21;
        public const int Break = 22;
        public const int Return = 23;
        public const int Var = 24;
        public const int True = 25;
        public const int False = 26;
        public const int Bool = 27;
        public const int Char = 28;
        public const int Int = 29;
        public const int Long = 30;
        public const int Float = 31;
        public const int Double = 32;
        /// <summary>
        /// The keyword "string"; its key is "String" (the string literal's ID is String).
        /// </summary>
        public const int StringType = 33;

        #endregion

        #region Operators and symbols

        public const int Comma = 34;
        public const int OpenParen = 35;
        public const int CloseParen = 36;
        public const int Colon = 37;
        public const int SemiColon = 38;
        public const int OpenCurly = 39;
        public const int CloseCurly = 40;
        public const int OpenSquareBracket = 41;
        public const int CloseSquareBracket = 42;
        public const int Period = 43;
        public const int ForwardSlash = 44;
        public const int CompoundAssignment = 45;
        public const int EqualTo = 46;
        public const int NotEqualTo = 47;
        public const int GreaterThan = 48;
        public const int GreaterThanOrEqualTo = 49;
        public const int LessThan = 50;
        public const int LessThanOrEqualTo = 51;
        public const int ShiftLeft = 52;
        public const int ShiftRight = 53;
        public const int BooleanNot = 54;
        public const int BinaryNot = 55;
        public const int BooleanOr = 56;
        public const int BooleanAnd = 57;
        public const int BinaryOr = 58;
        public const int BinaryAnd = 59;
        public const int BinaryXor = 60;
        public const int Increment = 61;
        public const int Decrement = 62;
        public const int Add = 63;
        public const int Subtract = 64;
        public const int Multiply = 65;
        public const int Modulo = 66;
        public const int BooleanXor = 67;

        #endregion

        /// <summary>
        /// Maps each ID to the name of its constant, built once from the constants above.
        /// </summary>
        private static Dictionary<int, string> keys;

        /// <summary>
        /// Gets the name of an ID: a keyword's key is the keyword with a capital first letter, so
        /// 33 gives "String" and the string literal gives "StringLiteral". An unknown ID gives null.
        /// </summary>
        public static string GetTokenKey(int id)
        {
            if (keys == null)
            {
                Dictionary<int, string> map = new Dictionary<int, string>();
                foreach (FieldInfo field in typeof(CplTokenId).GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.IsLiteral)
                        map[(int)field.GetValue(null)] = field.Name;
                map[String] = "StringLiteral";
                map[StringType] = "String";
                keys = map;
            }
            string key;
            return keys.TryGetValue(id, out key) ? key : null;
        }
    }
}
