// dotnet run --project example -- <server-url> <folder> <user> <language> <topic>
// Checks the server's status, then saves the dictation's RTF text, read from standard input, into <folder>.
using SpeechExec.Recognition.Common.Data.SpeechKit;
using SpeechExec.Recognition.SpeechKit.Helpers;
using SpeechExec.Recognition.SpeechKit.Session;

var helper = new SpeechKitServerConnectionTestHelper();
Console.WriteLine(helper.AvailabilityTestProp);
var result = helper.CheckServerStatus(args[0]);
Console.WriteLine($"ResultCode: {result.ResultCode}");
Console.WriteLine($"Status: {result.Status}");
Console.WriteLine($"ErrorMessage: {result.ErrorMessage}");

var rtfContent = Console.In.ReadToEnd();
var session = new RecorderSession();
session.Initialize(new SpeechKitUserProfile { UserName = args[2], SRLanguage = args[3], SRTopic = args[4] }, Path.Combine(args[1], "dictation.wav"));
Console.WriteLine($"UserName: {session.UserName}, Language: {session.Language}, Topic: {session.Topic}");
Console.WriteLine($"TempRtfFilePath: {session.TempRtfFilePath}");

session.SaveDocument(session.TempRtfFilePath, rtfContent);
for (var i = 0; i < 3; i++)
{
    session.SaveDictationForRecovery(rtfContent);
}
foreach (var file in Directory.GetFiles(args[1]).OrderBy(f => f))
{
    Console.WriteLine(file);
}
