/*
 * Implements a SpeechKit recorder session. Initialize stores the user profile and the temporary
 * audio path, and the profile-derived properties and the RTF path read from that state, so
 * Initialize has to run before they are used. SaveDocument writes RTF through the IOOperation that
 * ObjectFactory supplies. SaveDictationForRecovery writes recovery copies beside the temporary RTF
 * file, cycling through five file names. InsertAutotext and Close have empty bodies, and Dispose
 * only calls Close.
 */
using System;
using System.IO;
using Zentevik.GALNENIA.SpeechExec;
using Zentevik.GALNENIA.SpeechExec.Common.Utility;
using Zentevik.GALNENIA.SpeechExec.Core;
using SpeechExec.Recognition.Common.Data.SpeechKit;
using SpeechExec.Recognition.Common.Interfaces.SpeechKit;

namespace SpeechExec.Recognition.SpeechKit.Session
{
    /// <summary>
    /// This class provides Recorder session functionality for SpeechKit.
    /// Hiding implementation of this class from consumer.
    /// </summary>
    public class RecorderSession : ISpeechKitRecorderSession, IDisposable
    {
        #region Variables

        /// <summary>
        /// Next recovery slot number, kept between 1 and 5 and advanced on every write attempt,
        /// whether it succeeds or not.
        /// </summary>
        int _autoSaveDocumentPostfix = 1;

        #endregion Variables

        #region Contructors

        public RecorderSession()
        {
            Trace.LogEnter(nameof(RecorderSession), nameof(RecorderSession));
        }

        #endregion Contructors

        #region Properties

        public SpeechKitUserProfile CurrentProfile { get; private set; }

        /// <summary>
        /// Until Initialize has set CurrentProfile, reading this or the next two properties
        /// dereferences null.
        /// </summary>
        public string UserName => CurrentProfile.UserName;

        public string Language => CurrentProfile.SRLanguage;

        public string Topic => CurrentProfile.SRTopic;

        public string TempAudioFilePath { get; set; }

        /// <summary>
        /// For example, "C:\temp\rec.wav" gives "C:\temp\rec.wav.rtf". Only its folder is used when
        /// choosing where recovery files go.
        /// </summary>
        public string TempRtfFilePath => TempAudioFilePath + ".rtf";

        #endregion Properties

        #region ISpeechKitRecorderSession Implementation

        public void Initialize(SpeechKitUserProfile currentProfile, string tempAudioFilePath)
        {
            Trace.LogEnter(nameof(RecorderSession), nameof(Initialize));

            CurrentProfile = currentProfile;
            TempAudioFilePath = tempAudioFilePath;
        }

        public void InsertAutotext(string autotextName)
        {
        }

        /// <summary>
        /// Makes up to five attempts, each on the next slot, and stops at the first successful
        /// write. Failures are logged at debug level and not rethrown.
        /// </summary>
        public void SaveDictationForRecovery(string rtfContent)
        {
            Trace.LogEnter(nameof(RecorderSession), nameof(SaveDictationForRecovery));

            for (var i = 0; i < 5; i++)
            {
                try
                {
                    // With SpeechKit, autosaving a document for recovery is done with a rotation of 5 documents.
                    const string autoSaveDocument = "document_{0}.recovery";
                    var documentFolder = Path.GetDirectoryName(TempRtfFilePath);
                    // The post-increment uses the current slot and then advances it; slot 3 gives
                    // "document_0003.recovery".
                    var recoveryFileName = Path.Combine(documentFolder, string.Format(autoSaveDocument, _autoSaveDocumentPostfix++.ToString("D4")));

                    ObjectFactory.GetInstance<IOOperation>().WriteAllText(recoveryFileName, rtfContent);
                    break;
                }
                catch (Exception ex)
                {
                    Trace.LogDebug("Could not auto-save SpeechKit document for recovery. {0}", ex);
                }
                finally
                {
                    // Wraps back to slot 1 after slot 5, so successive successful saves reuse the
                    // names 0001 through 0005, and the sixth save writes document_0001.recovery
                    // again.
                    if (_autoSaveDocumentPostfix > 5)
                    {
                        _autoSaveDocumentPostfix = 1;
                    }
                }
            }
        }

        public void SaveDocument(string rtfFilePath, string rtfContent)
        {
            Trace.LogEnter(nameof(RecorderSession), nameof(SaveDocument), "rtfFilePath: {0}", rtfFilePath);
            // There is no try here, so any exception from the write reaches the caller.
            ObjectFactory.GetInstance<IOOperation>().WriteAllText(rtfFilePath, rtfContent);
        }

        public void Close()
        {
            // This method is associated with sigle dispatch in COM and need not be implemented.
        }

        void IDisposable.Dispose()
        {
            // Disposing through IDisposable only calls Close, whose body is empty.
            Close();
        }

        #endregion ISpeechKitRecorderSession Implementation
    }
}
