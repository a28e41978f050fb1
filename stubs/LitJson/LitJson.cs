// Stand-in for the LitJson library: only the exception type the game's code catches.
using System;

namespace LitJson
{
    public class JsonException : Exception
    {
        public JsonException() { }
        public JsonException(string message) : base(message) { }
    }
}
