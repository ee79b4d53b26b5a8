using System;

namespace Core.Client
{
    /// <summary>
    /// A failed call to the game's server: the server's error code (0 when it was not reached) and
    /// message.
    /// </summary>
    public class ApiException : Exception
    {
        public int ErrorCode { get; }

        public ApiException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
