/*
 * Converts a script of the form "var _creator = function() { return <tree>", followed by a var
 * list of name=value pairs, into JSON-like text. ReadTable first maps each short symbol to its
 * literal text. GetNextToken then splits the tree: "_(" opens an object, ")" closes it, brackets
 * delimit arrays and commas separate items. ProcessObject and ProcessArray recurse through the
 * tree and write every symbol, keys included, as its mapped value. AxAssert checks only log a
 * mismatch and never stop the parse. Reading past the end of the string or meeting an unlisted
 * symbol throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace GalreRo.Utils
{
    public static class DeMinifier
    {
        private const string START_TEXT = "var _creator = function() { return ";
        private const string TABLE_START_TEXT = "var ";

        /// <summary>
        /// Example: "var _creator = function() { return _(a,b,c,[d,e]) }; var
        /// a="x",b=1,c="y",d=2,e=3;" yields {"x":1,"y":[2,3]}. Keys keep their quotes because the
        /// table stores quoted strings whole.
        /// </summary>
        public static string DeMinify(string minified)
        {
            int currentIndex = minified.IndexOf(START_TEXT) + START_TEXT.Length;
            // The table search starts after the tree's start, so the first "var " found after
            // START_TEXT must be the one that opens the table.
            int symbolTableStart = minified.IndexOf(TABLE_START_TEXT, currentIndex, StringComparison.Ordinal) + TABLE_START_TEXT.Length;
            var symbolTable = ReadTable(minified, symbolTableStart);

            // Consuming the opening "_(" leaves currentIndex on the first key, which ProcessObject
            // reads next.
            var firstToken = GetNextToken(minified, ref currentIndex);
            AxAssert.Do(firstToken.TokenType == TokenType.StartObj);

            var sb = new StringBuilder();
            ProcessObject(minified, ref currentIndex, sb, symbolTable);

            return sb.ToString();
        }

        private static void ProcessObject(string minified, ref int currentIndex, StringBuilder output, Dictionary<string, string> symbolTable)
        {
            output.Append("{");
            var currentToken = GetNextToken(minified, ref currentIndex);

            // Each pass reads a key, the comma after it, and then a value. Nested objects and
            // arrays move the shared currentIndex past their own closing token before control
            // returns here.
            while (currentToken.TokenType != TokenType.EndObj)
            {
                if (currentToken.TokenType == TokenType.EndObj)
                {
                    break;
                }

                AxAssert.Do(currentToken.TokenType == TokenType.Symbol);
                output.Append(GetValue(symbolTable, currentToken));
                output.Append(":");

                var comma = GetNextToken(minified, ref currentIndex);
                AxAssert.Do(comma.TokenType == TokenType.Comma);

                var valueToken = GetNextToken(minified, ref currentIndex);
                
                if(valueToken.TokenType == TokenType.StartObj)
                {
                    ProcessObject(minified, ref currentIndex, output, symbolTable);
                }
                else if(valueToken.TokenType == TokenType.StartArray)
                {
                    ProcessArray(minified, ref currentIndex, output, symbolTable);
                }
                else
                {
                    AxAssert.Do(valueToken.TokenType == TokenType.Symbol);
                    output.Append(GetValue(symbolTable, valueToken));
                }

                // A comma after a value means another key follows, so the comma is written and the
                // next key is read. The loop condition then checks for ")".
                currentToken = GetNextToken(minified, ref currentIndex);
                if(currentToken.TokenType == TokenType.Comma)
                {
                    output.Append(",");
                    currentToken = GetNextToken(minified, ref currentIndex);
                }
            }

            output.Append("}");
        }

        private static string GetValue(Dictionary<string, string> symbolTable, Token token)
        {
            AxAssert.Do(token.TokenType == TokenType.Symbol);
            // The dictionary indexer throws KeyNotFoundException for a symbol that is not in the
            // table.
            return symbolTable[token.TokenData];
        }

        private static void ProcessArray(string minified, ref int currentIndex, StringBuilder output, Dictionary<string, string> symbolTable)
        {
            output.Append("[");
            var currentToken = GetNextToken(minified, ref currentIndex);

            // Array items take the same three forms as object values, but without keys.
            while (currentToken.TokenType != TokenType.EndArray)
            {
                if (currentToken.TokenType == TokenType.StartObj)
                {
                    ProcessObject(minified, ref currentIndex, output, symbolTable);
                }
                else if (currentToken.TokenType == TokenType.StartArray)
                {
                    ProcessArray(minified, ref currentIndex, output, symbolTable);
                }
                else
                {
                    AxAssert.Do(currentToken.TokenType == TokenType.Symbol);
                    output.Append(GetValue(symbolTable, currentToken));
                }

                currentToken = GetNextToken(minified, ref currentIndex);
                if (currentToken.TokenType == TokenType.Comma)
                {
                    currentToken = GetNextToken(minified, ref currentIndex);
                    output.Append(",");
                }
            }

            output.Append("]");
        }

        [DebuggerDisplay("Type = {TokenType}, Data = {TokenData}")]
        private struct Token
        {
            public Token(TokenType type, string tokenData = null)
            {
                TokenType = type;
                TokenData = tokenData;
            }

            public TokenType TokenType { get; set; }

            public string TokenData { get; set; }
        }

        private enum TokenType
        {
            StartObj,
            EndObj,
            StartArray,
            EndArray,
            Comma,
            Symbol
        }

        private static Token GetNextToken(string minified, ref int currentIndex)
        {
            NukeWhitespace(minified, ref currentIndex);
            // An object opens only on the two-character pair "_(". Any other '_' falls through to
            // ReadSymbol.
            if (minified[currentIndex] == '_' && minified[currentIndex + 1] == '(')
            {
                var ret = new Token(TokenType.StartObj);
                currentIndex += 2;
                return ret;
            }
            else if (minified[currentIndex] == ',')
            {
                var ret = new Token(TokenType.Comma);
                currentIndex++;
                return ret;
            }
            else if(minified[currentIndex] == ')')
            {
                var ret = new Token(TokenType.EndObj);
                currentIndex++;
                return ret;
            }
            else if (minified[currentIndex] == '[')
            {
                var ret = new Token(TokenType.StartArray);
                currentIndex++;
                return ret;
            }
            else if (minified[currentIndex] == ']')
            {
                var ret = new Token(TokenType.EndArray);
                currentIndex++;
                return ret;
            }
            else
            {
                // ReadSymbol consumes letters and digits only. Any other character ends the symbol
                // and stays at currentIndex.
                var symbol = ReadSymbol(minified, ref currentIndex);
                return new Token(TokenType.Symbol, symbol);
            }
        }
        
        private static void NukeWhitespace(string minified, ref int currentIndex)
        {
            while (char.IsWhiteSpace(minified[currentIndex]))
            {
                currentIndex++;
            }
        }

        private static Dictionary<string, string> ReadTable(string minified, int tableStartIndex)
        {
            var table = new Dictionary<string, string>();
            // Seeding "null" lets a bare null in the tree map to itself without being listed. A
            // listed symbol named null would make Add throw.
            table["null"] = "null";
            int symbolIndex = tableStartIndex;
            while (true)
            {
                var symbol = ReadSymbol(minified, ref symbolIndex);
                // The '=' must follow the name directly, because ReadSymbol stops at the first
                // character that is not a letter or digit.
                AxAssert.Do(minified[symbolIndex] == '=');
                symbolIndex++;

                var readValue = ReadValue(minified, ref symbolIndex);
                // The text from the first '.' up to the next ')' is removed, keeping the ')'. For
                // example, new Date(1234.5) becomes new Date(1234).
                if(readValue.StartsWith("new Date"))
                {
                    int dotIndex = readValue.IndexOf(".");
                    if (dotIndex >= 0)
                    {
                        int parenCloseIndex = readValue.IndexOf(')', dotIndex);
                        readValue = readValue.Remove(dotIndex, parenCloseIndex - dotIndex);
                    }
                }

                // Add throws ArgumentException if a symbol appears twice.
                table.Add(symbol, readValue);

                // The separator after each value is consumed here: ',' means another pair follows
                // and ';' ends the table.
                var lastChar = minified[symbolIndex++];
                AxAssert.Do(lastChar == ',' || lastChar == ';');
                if (lastChar == ';')
                    break;
            }

            return table;
        }

        private static string ReadSymbol(string minified, ref int currentIndex)
        {
            var ret = new StringBuilder();
            // Leading whitespace is skipped. In "ab,", for example, the method returns "ab" and
            // leaves currentIndex on the ','.
            var nextChar = minified[currentIndex];

            while(char.IsWhiteSpace(nextChar))
            {
                nextChar = minified[++currentIndex];
            }

            while (char.IsLetterOrDigit(nextChar))
            {
                ret.Append(nextChar);
                nextChar = minified[++currentIndex];
            }

            return ret.ToString();
        }

        private static string ReadValue(string minified, ref int currentIndex)
        {
            var nextChar = minified[currentIndex];

            while(char.IsWhiteSpace(minified[currentIndex]))
            {
                nextChar = minified[++currentIndex];
            }

            var startIndex = currentIndex;
            // A quoted value is returned with its quotes and escapes intact, and currentIndex ends
            // just past the closing quote. A backslash skips the next character, so "a\"b" is read
            // whole.
            if (nextChar == '"')
            { 
                // String value
                var endIndex = currentIndex + 1;
                while(minified[endIndex] != '"')
                {
                    if(minified[endIndex] == '\\')
                    {
                        ++endIndex;
                    }

                    ++endIndex;
                }

                currentIndex = endIndex + 1;
                return minified.Substring(startIndex, currentIndex - startIndex);
            }
            else
            {
                // An unquoted value is taken raw up to the next ',' or ';'. That separator is not
                // consumed, so ReadTable can read it.
                var ret = new StringBuilder();
                while (nextChar != ',' && nextChar != ';')
                {
                    ret.Append(nextChar);
                    nextChar = minified[++currentIndex];
                }

                return ret.ToString();
            }
        }
    }
}
