/*
 * Reads a string one character at a time with one pushed-back character, returning '\0' past the
 * end or for a null string.
 */
namespace CALNOREN.JsonService.Client
{
    internal class StringCharTokenizer : ICharTokenizer
    {
        private string s;
        private int _index;
        /// <summary>
        /// While set, Peek and Read return _unreadChar before touching the string; Unread never
        /// moves _index.
        /// </summary>
        private bool _haveUnreadChar;
        private char _unreadChar;

        public StringCharTokenizer(string s)
        {
            this.s = s;
            this._index = 0;
            this._haveUnreadChar = false;
        }

        public char Peek()
        {
            if (_haveUnreadChar)
                return _unreadChar;

            if (_index < s?.Length)
                return s[_index];

            return '\0';
        }

        public char Read()
        {
            if (_haveUnreadChar)
            {
                _haveUnreadChar = false;
                return _unreadChar;
            }

            if (_index < s?.Length)
                return s[_index++];

            return '\0';
        }

        /// <summary>
        /// Only one character can be pushed back between reads; a second Unread throws. Example: on
        /// a}, Read gives a, then }, Unread(}) makes Peek and Read give } again, and the next Read
        /// gives '\0'.
        /// </summary>
        public void Unread(char c)
        {
            if (_haveUnreadChar)
            {
                throw new CharTokenizerException("Unread() cannot accept more than one pushed back character");
            }
            else
            {
                _haveUnreadChar = true;
                _unreadChar = c;
            }
        }
    }
}
