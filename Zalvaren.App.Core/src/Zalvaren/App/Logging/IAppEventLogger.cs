/*
 * Declares a logging contract with an on/off switch and message overloads taking an optional
 * source and exception. It also covers reading, clearing and sending the collected log, plus
 * separate request and response entries with their own clear.
 */
using System;

namespace Zalvaren.App.Logging
{
    public interface IAppEventLogger
    {
        bool IsLoggingEnabled { get; set; }
        
        bool HasRecordedData { get; }

        void Log(string message);
        void Log(string message, string source);
        void Log(string message, string source, Exception exception);
        void Log(string message, Exception exception);
        void SendLog(string subjectText, string bodyText);
        string GetLog();
        void ClearLog();

        /// <summary>
        /// Each entry takes a DateTime supplied by the caller.
        /// </summary>
        void VvoRequest(string request, DateTime tRequest);
        void VvoResponse(string response, DateTime tResponse);
        void ClearVvm();
    }
}
