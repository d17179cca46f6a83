/*
 * Declares what a SpeechKit recorder session offers: setup for a user profile and temporary audio
 * path, autotext insertion, saving RTF for recovery or to a file, and closing.
 */
using SpeechExec.Recognition.Common.Data.SpeechKit;

namespace SpeechExec.Recognition.Common.Interfaces.SpeechKit
{
    /// <summary>
    /// Recorder session functionality for SpeechKit.
    /// </summary>
    public interface ISpeechKitRecorderSession
    {
        void Initialize(SpeechKitUserProfile currentProfile, string tempAudioFilePath);

        void InsertAutotext(string autotextName);

        void SaveDictationForRecovery(string rtfContent);

        void SaveDocument(string rtfFilePath, string rtfContent);

        void Close();
    }
}
