using System;

namespace ModelLibrary.Communication
{
    /// <summary>
    /// A deadline for a device job: TimeOver turns true once the given seconds have passed since
    /// it was created.
    /// </summary>
    public class TimeoutCheck
    {
        private readonly DateTime _end;

        public TimeoutCheck(int seconds)
        {
            _end = DateTime.UtcNow.AddSeconds(seconds);
        }

        public bool TimeOver => DateTime.UtcNow >= _end;
    }
}
