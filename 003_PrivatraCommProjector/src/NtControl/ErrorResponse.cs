/*
 * Recognises the error answers of a projector: "ER…" text for MIS queries, and a binary reply
 * holding no more than its header for log commands.
 */
namespace Privatra.Comm.Projector.NtControl
{
    public static class ErrorResponse
    {
        public static bool CheckMisErrorResponse(string response)
        {
            return !string.IsNullOrEmpty(response) && !response.StartsWith("ER");
        }

        public static bool CheckBinErrorResponse(byte[] data)
        {
            return data != null && data.Length > 1;
        }
    }
}
