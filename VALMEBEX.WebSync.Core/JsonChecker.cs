using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Checks that a string is valid JSON, keeping a stack of the structures it is in.
    /// </summary>
    internal class JsonChecker
    {
        /// <summary>
        /// \G anchors the match at the index given to Match. Leading zeros match only the 0: for
        /// "01" the literal is "0", and the following "1" then fails the structure check.
        /// </summary>
        private static readonly Regex Literal = new Regex(@"\G(?:-?(?:0|[1-9][0-9]*)(?:\.[0-9]+)?(?:[eE][+-]?[0-9]+)?|true|false|null)");

        /// <summary>
        /// Instance state cleared by each Check call, so an instance can be reused one call at a
        /// time but not concurrently.
        /// </summary>
        private readonly Stack<JsonCheckerMode> _Modes = new Stack<JsonCheckerMode>();

        /// <summary>
        /// Tests whether the JSON is valid.
        /// </summary>
        /// <param name="json">JSON to test.</param>
        public bool Check(string json)
        {
            if (json == null)
            {
                return false;
            }

            _Modes.Clear();
            // Done marks the top level. Input is valid only when the stack is back to this single
            // entry after exactly one value: "1 2" fails at the 2.
            _Modes.Push(JsonCheckerMode.Done);
            bool expectValue = true;
            // True only right after an opening bracket. This allows [] and {} but rejects a
            // trailing comma such as [1,].
            bool canClose = false;
            int index = 0;

            while (true)
            {
                index = SkipWhiteSpace(json, index);
                if (index == json.Length)
                {
                    return !expectValue && _Modes.Count == 1;
                }

                char c = json[index];
                JsonCheckerMode mode = _Modes.Peek();

                if (expectValue)
                {
                    if (canClose && ((c == ']' && mode == JsonCheckerMode.Array) || (c == '}' && mode == JsonCheckerMode.Key)))
                    {
                        // an empty array or object
                        _Modes.Pop();
                        expectValue = canClose = false;
                        index++;
                        continue;
                    }
                    canClose = false;

                    // In Key mode the next token must be a string followed by ':'. The mode then
                    // becomes Object, and the member value is read with expectValue still true.
                    if (mode == JsonCheckerMode.Key)
                    {
                        index = c == '"' ? SkipWhiteSpace(json, CheckString(json, index)) : -1;
                        if (index < 0 || index == json.Length || json[index] != ':')
                        {
                            return false;
                        }
                        _Modes.Pop();
                        _Modes.Push(JsonCheckerMode.Object);
                        index++;
                        continue;
                    }

                    if (c == '{' || c == '[')
                    {
                        _Modes.Push(c == '{' ? JsonCheckerMode.Key : JsonCheckerMode.Array);
                        canClose = true;
                        index++;
                        continue;
                    }

                    if (c == '"')
                    {
                        index = CheckString(json, index);
                    }
                    else
                    {
                        Match match = Literal.Match(json, index);
                        index = match.Success ? index + match.Length : -1;
                    }
                    if (index < 0)
                    {
                        return false;
                    }
                    expectValue = false;
                    continue;
                }

                // A comma inside an object goes back to Key mode, so the next member needs its own
                // key. Inside an array it just expects another value, and at top level it is
                // rejected.
                if (c == ',' && mode != JsonCheckerMode.Done)
                {
                    if (mode == JsonCheckerMode.Object)
                    {
                        _Modes.Pop();
                        _Modes.Push(JsonCheckerMode.Key);
                    }
                    expectValue = true;
                    index++;
                }
                else if ((c == ']' && mode == JsonCheckerMode.Array) || (c == '}' && mode == JsonCheckerMode.Object))
                {
                    // expectValue stays false because the closed structure is itself a completed
                    // value.
                    _Modes.Pop();
                    index++;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first character at or after the index that is not white space.
        /// </summary>
        private static int SkipWhiteSpace(string json, int index)
        {
            // Accepts -1 and returns it unchanged, so a failed CheckString result passes straight
            // through to the caller's test.
            while (index >= 0 && index < json.Length && char.IsWhiteSpace(json[index]))
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// Checks the string that starts at the index, returning the index after it, or -1.
        /// </summary>
        private int CheckString(string json, int index)
        {
            // String is popped only at the closing quote. On failure it stays on the stack, but
            // Check then returns false and clears the stack on its next call.
            _Modes.Push(JsonCheckerMode.String);
            for (index++; index < json.Length; index++)
            {
                char c = json[index];
                if (c == '"')
                {
                    _Modes.Pop();
                    return index + 1;
                }
                // Raw control characters below U+0020 must be escaped in JSON.
                if (c < ' ')
                {
                    return -1;
                }
                if (c == '\\')
                {
                    index++;
                    if (index < json.Length && json[index] == 'u')
                    {
                        if (index + 4 >= json.Length || !Regex.IsMatch(json.Substring(index + 1, 4), "^[0-9a-fA-F]{4}$"))
                        {
                            return -1;
                        }
                        index += 4;
                    }
                    else if (index == json.Length || "\"\\/bfnrt".IndexOf(json[index]) < 0)
                    {
                        return -1;
                    }
                }
            }
            // Input ended before the closing quote.
            return -1;
        }
    }
}
