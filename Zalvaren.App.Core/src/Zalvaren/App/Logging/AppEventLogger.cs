/*
 * Keeps the app's event log in memory as a list of timed entries, shared by all threads through
 * one lock. Every Log overload and the two VVO methods funnel into Record, which stores nothing
 * while IsLoggingEnabled is false. GetLog renders the stored entries as text, one line each.
 * ClearLog drops all entries, and ClearVvm drops only those recorded through VvoRequest and
 * VvoResponse. SendLog does not read the entries; it mails whatever text the caller passes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Xamarin.Essentials;
using Zalvaren.App.Core.CrossPlatformPlugins;

namespace Zalvaren.App.Logging
{
    /// <summary>
    /// The app's event log for service: while logging is enabled, messages and the device
    /// requests and responses are recorded in memory, in order, until they are cleared; SendLog
    /// hands a text to the platform's mail composer.
    /// </summary>
    public class AppEventLogger : IAppEventLogger
    {
        /// <summary>
        /// Guards _entries. Every read and write of the list takes this lock, because logging,
        /// rendering and clearing can run on different threads.
        /// </summary>
        private readonly object _lock = new object();
        private readonly List<Entry> _entries = new List<Entry>();

        /// <summary>
        /// Checked only when an entry is recorded. Turning logging off stops new entries but keeps
        /// the ones already stored.
        /// </summary>
        public bool IsLoggingEnabled { get; set; }

        public bool HasRecordedData
        {
            get
            {
                lock (_lock)
                {
                    return _entries.Count > 0;
                }
            }
        }

        public void Log(string message) => Log(message, null, null);

        public void Log(string message, string source) => Log(message, source, null);

        public void Log(string message, Exception exception) => Log(message, null, exception);

        public void Log(string message, string source, Exception exception)
        {
            // For example, source "Sync" and message "done" give "Sync: done". A null or empty
            // source leaves the message alone.
            var text = string.IsNullOrEmpty(source) ? message : $"{source}: {message}";
            if (exception != null)
            {
                // The exception's ToString text, usually with its stack trace, goes on the lines
                // after the message.
                text += Environment.NewLine + exception;
            }

            // Messages are stamped with the local time of the call. VVO entries carry the time
            // their caller passes instead.
            Record(DateTime.Now, text, false);
        }

        public void SendLog(string subjectText, string bodyText)
        {
            // Only the given subject and body are mailed. To send the log, the caller has to put
            // GetLog's text into bodyText.
            Core.Ioc.Ioc.Current.GetInstance<IPlatformSpecifics>()
                .Email_ComposeWithoutAttachmentsAsync(new EmailMessage { Subject = subjectText, Body = bodyText });
        }

        public string GetLog()
        {
            var log = new StringBuilder();
            lock (_lock)
            {
                foreach (var entry in _entries)
                {
                    // One line per entry: the time to the millisecond in invariant format, a
                    // space, then the text. Lines keep insertion order, which need not be time
                    // order because VVO entries carry times given by their callers.
                    log.Append(entry.Time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture))
                       .Append(' ').AppendLine(entry.Text);
                }
            }

            return log.ToString();
        }

        public void ClearLog()
        {
            lock (_lock)
            {
                _entries.Clear();
            }
        }

        /// <summary>
        /// Both VVO methods mark their entries with IsVvo, so ClearVvm can remove them without
        /// touching the messages.
        /// </summary>
        public void VvoRequest(string request, DateTime tRequest) => Record(tRequest, "VVO request: " + request, true);

        public void VvoResponse(string response, DateTime tResponse) => Record(tResponse, "VVO response: " + response, true);

        /// <summary>
        /// Drops the recorded device requests and responses and keeps the messages.
        /// </summary>
        public void ClearVvm()
        {
            lock (_lock)
            {
                // Removes the entries flagged IsVvo in one pass and keeps the order of the rest.
                _entries.RemoveAll(e => e.IsVvo);
            }
        }

        private void Record(DateTime time, string text, bool isVvo)
        {
            // While logging is off, the entry is dropped without notice.
            if (!IsLoggingEnabled)
            {
                return;
            }

            lock (_lock)
            {
                _entries.Add(new Entry { Time = time, Text = text, IsVvo = isVvo });
            }
        }

        /// <summary>
        /// One recorded line: its time, its full text, and whether it came from a VVO request or
        /// response.
        /// </summary>
        private class Entry
        {
            public DateTime Time;
            public string Text;
            public bool IsVvo;
        }
    }
}
