/*
 * Extracts the names written inside braces in a route template, reading through an ICharTokenizer.
 * ParsePath repeatedly calls ParseRawString, which reads either a run of raw text or a {name}
 * variable. ParseString stops at a brace or at the end and pushes that stop character back, so the
 * next step can see it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CALNOREN.JsonService.Client
{
    internal interface IVariableParser
    {
        List<string> ParsePath(ICharTokenizer reader);
    }

    internal class VariableParser : IVariableParser
    {
        public List<string> ParsePath(ICharTokenizer reader)
        {
            List<string> variables = new List<string>();

            // The '\0' that ParseString pushes back at the end is what Peek sees to stop this
            // loop. Example: /items/{id}/x yields [id], and {} yields an empty name.
            while (reader.Peek() != '\0')
            {
                var token = VariableParser.ParseRawString(reader);

                if (token.TokenType == TokenType.Variable)
                    variables.Add(token.Text);
            }

            return variables;
        }

        internal static Token ParseRawString(ICharTokenizer reader)
        {
            var ch = reader.Peek();

            if (ch == '}')
            {
                throw new Exception("'}' not expected!");
            }
            else if (ch == '{')
            {
                return ParseVariable(reader);
            }
            else
            {
                var sb = new StringBuilder();

                ParseString(reader, sb);

                return new Token(sb.ToString(), TokenType.RawString);
            }
        }

        internal static Token ParseVariable(ICharTokenizer reader)
        {
            reader.Read();
            var sb = new StringBuilder();

            ParseString(reader, sb);

            var ch = reader.Read();

            // A missing or misplaced closer throws: {id at the end reads '\0', and {a{b} reads {.
            if (ch != '}')
            {
                reader.Unread(ch);
                throw new Exception("Expected '}'");
            }

            return new Token(sb.ToString(), TokenType.Variable);
        }

        internal static void ParseString(ICharTokenizer reader, StringBuilder sb)
        {
            var ch = reader.Read();

            while (ch != '{' && ch != '}' && ch != '\0')
            {
                sb?.Append(ch);

                ch = reader.Read();
            }

            reader.Unread(ch);
        }
    }
}
