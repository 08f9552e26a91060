/*
 * Shared declarations: error codes starting with OK, a callback taking one log string, and two A/B
 * comparison wordings.
 */
namespace ProvWiz
{
    public enum ERR_CODE
    {
        OK,
        ERR_GENERAL_ERROR,
        ERR_INVALID_PARAMS,
        ERR_INVALID_POINTER,
        ERR_OUT_OF_RESOURCES,
        ERR_MISMATCH,
        ERR_CERT_INVALID
    }

    public delegate void LogEntryWrittenCallback(string s);

    public enum ComparisonWording
    {
        B_is_suffix_of_A,
        A_is_equal_to_B
    }
}
