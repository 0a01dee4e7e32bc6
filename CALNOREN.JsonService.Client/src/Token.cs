/*
 * Pairs a piece of route text with whether it is raw text or a variable name; VariableParser
 * produces these.
 */
namespace CALNOREN.JsonService.Client
{
    public enum TokenType
    {
        None, RawString, Variable
    }

    public class Token
    {
        public string Text { get; set; }
        public TokenType TokenType { get; set; }

        public Token(string text, TokenType tokenType)
        {
            this.Text = text;
            this.TokenType = tokenType;
        }
    }
}
