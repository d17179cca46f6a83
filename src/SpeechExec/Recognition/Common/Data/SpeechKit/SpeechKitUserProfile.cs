namespace SpeechExec.Recognition.Common.Data.SpeechKit
{
    /// <summary>
    /// The SpeechKit user that a recorder session dictates for, with the speech recognition
    /// language and topic.
    /// </summary>
    public class SpeechKitUserProfile
    {
        public string UserName { get; set; }

        public string SRLanguage { get; set; }

        public string SRTopic { get; set; }
    }
}
