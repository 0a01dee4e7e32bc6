/*
 * Character source with one-character lookahead and push-back, used by VariableParser.
 */
namespace CALNOREN.JsonService.Client
{
    internal interface ICharTokenizer
    {
        char Peek();
        char Read();
        void Unread(char c);
    }
}
