/*
 * Result of a server status check: an outcome code, the parsed status text and an error message.
 */
namespace SpeechExec.Recognition.SpeechKit.Models
{
    public enum SpeechKitServerConnectionTestResultCode
    {
        Success,
        Timeout,
        Error
    }
    public class SpeechKitServerConnectionTestResult
    {
        public SpeechKitServerConnectionTestResultCode ResultCode { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
    }
}
