using System.Collections.Generic;

namespace LANRAREX.Classes
{
    /// <summary>
    /// Report of a failed or unreadable request, posted as JSON to the server's "error" action.
    /// </summary>
    public class DispatchJSON
    {
        public string request;
        public string response;
        public Dictionary<string, string> header;

        public DispatchJSON(string set_request, string set_response, Dictionary<string, string> set_header)
        {
            request = set_request;
            response = set_response;
            header = set_header;
        }
    }
}
