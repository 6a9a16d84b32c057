using System;

namespace LANRAREX.Unity
{
    /// <summary>
    /// A failed request or purchase: the status code and the message shown to the player.
    /// </summary>
    public class Error
    {
        public string error_code;
        public string error_message;

        public Error(string code, string message, Exception exception = null)
        {
            error_code = code;
            error_message = message;
        }
    }
}
