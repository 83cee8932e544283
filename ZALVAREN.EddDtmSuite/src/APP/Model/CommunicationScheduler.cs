/*
 * Runs one background loop that repeatedly picks one registered reader job and executes it while
 * IsConnected is true. The public Register and UnRegister methods change the job fields and the
 * _nextActions queue under _lockObject, then signal _wait so the loop wakes early. Pause, Resume
 * and Terminate steer the loop through the _pauseRequest counter and the _isTerminated flag. When
 * the loop needs to abort a communication that is in progress, it calls the callback given to
 * Initialize. Initialize must run before any reader is registered, because it creates the queue
 * and the event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP.Model
{
    /// <summary>
    /// Holds at most one job per reader kind; registering the same kind again replaces and cancels
    /// the previous job.
    /// </summary>
    public class CommunicationScheduler
    {
        /// <summary>
        /// A null field means no reader of that kind is registered, and the loop skips any queued
        /// entry for it.
        /// </summary>
        private CommunicationJob _statusJob;
        private CommunicationJob _dynValJob;
        private CommunicationJob _serviceRecordingTrendJob;
        private CommunicationJob _serviceRecordingEchoJob;
        private CommunicationJob _serviceRecordingImpedancCurveJob;

        /// <summary>
        /// Read by the UnRegister methods to decide whether the communication in progress belongs
        /// to the reader being removed.
        /// </summary>
        private State _state;
        /// <summary>
        /// Pending turns in the order they were added; the same state can appear more than once,
        /// and each Remove call drops only one occurrence.
        /// </summary>
        private List<State> _nextActions;
        private bool _isTerminated;
        /// <summary>
        /// Nesting count of Pause calls not yet matched by Resume; the loop stays paused while it
        /// is above zero.
        /// </summary>
        private int _pauseRequest;
        /// <summary>
        /// Auto-reset, so one Set wakes only the next wait; every public method sets it to shorten
        /// the loop's current timeout.
        /// </summary>
        private AutoResetEvent _wait;
        private Action _cancelCommunicationRequest;

        private object _lockObject = new object();

        /// <summary>
        /// Each Executing value serves both as a queue entry in _nextActions and as the marker of
        /// the job that is running now.
        /// </summary>
        private enum State
        {
            Waiting,
            ExecutingStatus,
            ExecutingDynVal,
            ExecutingServiceRecordingTrend,
            ExecutingServiceRecordingEcho,
            ExecutingServiceRecordingImpedancCurve,
            Paused
        }

        /// <summary>
        /// When false, the loop still selects and dequeues jobs but does not execute them.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Creates the event and queue, clears termination and pause state, then starts Run on the
        /// thread pool.
        /// </summary>
        public void Initialize(Action cancelCommunicationRequest)
        {
            _cancelCommunicationRequest = cancelCommunicationRequest;

            _wait = new AutoResetEvent(false);
            _nextActions = new List<State>();
            _isTerminated = false;
            _pauseRequest = 0;

            Task.Run(() => Run());
        }

        /// <summary>
        /// Appends a turn for the status reader; each call adds one more entry, so two
        /// registrations before the loop runs queue the reader twice.
        /// </summary>
        public void RegisterStatusReader(CommunicationJob job)
        {
            if (_isTerminated) return; 

            lock(_lockObject)
            {
                //Job reregistriert - alten job canceln!!
                _statusJob?.Cancel();                
                _statusJob = job;
                _nextActions.Add(State.ExecutingStatus);
            }

            // Set outside the lock so the loop, which waits without holding the lock, can pick the
            // new job at once.
            _wait?.Set();
        }

        public void RegisterDynValReader(CommunicationJob job)
        {
            if (_isTerminated) return;            

            lock(_lockObject) 
            {
                //Job reregistriert - alten job canceln!!
                _dynValJob?.Cancel();                
                _dynValJob = job;
                _nextActions.Add(State.ExecutingDynVal);
            }

            _wait?.Set();
        }

        public void RegisterServiceRecordingTrendReader(CommunicationJob job)
        {
            if (_isTerminated) return;

            lock (_lockObject)
            {
                //Job reregistriert - alten job canceln!!
                _serviceRecordingTrendJob?.Cancel();
                _serviceRecordingTrendJob = job;
                _nextActions.Add(State.ExecutingServiceRecordingTrend);
            }

            _wait?.Set();
        }

        public void RegisterServiceRecordingEchoReader(CommunicationJob job)
        {
            if (_isTerminated) return;

            lock (_lockObject)
            {
                //Job reregistriert - alten job canceln!!
                _serviceRecordingEchoJob?.Cancel();
                _serviceRecordingEchoJob = job;
                _nextActions.Add(State.ExecutingServiceRecordingEcho);
            }

            _wait?.Set();
        }

        public void RegisterServiceRecordingImpedancCurveReader(CommunicationJob job)
        {
            if (_isTerminated) return;

            lock (_lockObject)
            {
                //Job reregistriert - alten job canceln!!
                _serviceRecordingImpedancCurveJob?.Cancel();
                _serviceRecordingImpedancCurveJob = job;
                _nextActions.Add(State.ExecutingServiceRecordingImpedancCurve);
            }

            _wait?.Set();
        }

        /// <summary>
        /// Unlike the other UnRegister methods, this one does not return early when no status job
        /// is registered and always cancels and drops the queued turns.
        /// </summary>
        public void UnRegisterStatusReader()
        {
            if (_isTerminated) return;
            
            lock (_lockObject)
            {
                // Aborts the transfer only when the status job is the one running now, then
                // cancels the job's own token below.
                if (_state == State.ExecutingStatus)
                {
                    //... aktives Communication ist StatusReader -> canceln!!!
                    _cancelCommunicationRequest?.Invoke();
                }

                if (_nextActions.Contains(State.ExecutingStatus))
                {
                    _nextActions.Remove(State.ExecutingStatus);
                }

                _statusJob?.Cancel();
                _statusJob = null;
            }
            _wait?.Set();
        }

        /// <summary>
        /// With cancelImmediately false, the running job is neither cancelled nor aborted and
        /// finishes its current execution; any queued entry stays but is skipped because the field
        /// is null.
        /// </summary>
        public void UnRegisterDynValReader(bool cancelImmediately = true)
        {
            // Checked outside the lock, so a reader that is already gone returns without
            // signalling the loop.
            if (_isTerminated || _dynValJob == null) return;

            lock (_lockObject)
            {
                if (cancelImmediately)
                {
                    if (_state == State.ExecutingDynVal) _cancelCommunicationRequest?.Invoke();                    

                    _dynValJob?.Cancel();
                    if (_nextActions.Contains(State.ExecutingDynVal))
                    {
                        _nextActions.Remove(State.ExecutingDynVal);
                    }
                }
                _dynValJob = null;
            }
            _wait?.Set();
        }

        public void UnRegisterServiceRecordingTrendReader(bool cancelImmediately = true)
        {
            if (_isTerminated || _serviceRecordingTrendJob == null) return;

            lock (_lockObject)
            {
                if (cancelImmediately)
                {
                    if (_state == State.ExecutingServiceRecordingTrend) { 
                        _cancelCommunicationRequest?.Invoke(); 
                    }

                    _serviceRecordingTrendJob?.Cancel();
                    if (_nextActions.Contains(State.ExecutingServiceRecordingTrend))
                    {
                        _nextActions.Remove(State.ExecutingServiceRecordingTrend);
                    }
                }
                _serviceRecordingTrendJob = null;
            }
            _wait?.Set();
        }

        public void UnRegisterServiceRecordingEchoReader(bool cancelImmediately = true)
        {
            if (_isTerminated || _serviceRecordingEchoJob == null) return;

            lock (_lockObject)
            {
                if (cancelImmediately)
                {
                    if (_state == State.ExecutingServiceRecordingEcho)
                    {
                        _cancelCommunicationRequest?.Invoke();                      
                    }                   

                    _serviceRecordingEchoJob?.Cancel();
                    if (_nextActions.Contains(State.ExecutingServiceRecordingEcho))
                    {
                        _nextActions.Remove(State.ExecutingServiceRecordingEcho);
                    }
                }
                _serviceRecordingEchoJob = null;
            }
            _wait?.Set();
        }
        public void UnRegisterServiceRecordingImpedancCurveReader(bool cancelImmediately = true)
        {
            if (_isTerminated || _serviceRecordingImpedancCurveJob == null) return;

            lock (_lockObject)
            {
                if (cancelImmediately)
                {
                    if (_state == State.ExecutingServiceRecordingImpedancCurve)
                    {
                        _cancelCommunicationRequest?.Invoke();
                    }

                    _serviceRecordingImpedancCurveJob?.Cancel();
                    if (_nextActions.Contains(State.ExecutingServiceRecordingImpedancCurve))
                    {
                        _nextActions.Remove(State.ExecutingServiceRecordingImpedancCurve);
                    }
                }
                _serviceRecordingImpedancCurveJob = null;
            }
            _wait?.Set();
        }


        /// <summary>
        /// Aborts the communication in progress only when a dynamic-value or trend job is running,
        /// then cancels every job; setting _isTerminated lets Run leave its loop after the wait
        /// that follows.
        /// </summary>
        public void Terminate()
        {
            if (_state == State.ExecutingDynVal || _state == State.ExecutingServiceRecordingTrend) _cancelCommunicationRequest?.Invoke();

            _dynValJob?.Cancel();
            _dynValJob = null;

            _serviceRecordingTrendJob?.Cancel();
            _serviceRecordingTrendJob = null;

            _serviceRecordingEchoJob?.Cancel();
            _serviceRecordingEchoJob = null;

            _serviceRecordingImpedancCurveJob?.Cancel();
            _serviceRecordingImpedancCurveJob = null;

            _statusJob?.Cancel();

            _isTerminated = true;
            // Cleared after the jobs are cancelled, so later calls that check the callback with a
            // null test do nothing.
            _cancelCommunicationRequest = null;
            _wait?.Set();
        }

        /// <summary>
        /// Cancels every job's current token; the loop itself stops picking work on its next pass
        /// because _pauseRequest is above zero.
        /// </summary>
        public void Pause()
        {
            if (_isTerminated) return;

            _dynValJob?.Cancel();
            _serviceRecordingTrendJob?.Cancel();
            _serviceRecordingEchoJob?.Cancel();
            _serviceRecordingImpedancCurveJob?.Cancel();
            _statusJob?.Cancel();            
            // Only the first of nested Pause calls aborts the communication; for example, two
            // Pause calls invoke the callback once and leave the counter at 2.
            if (_pauseRequest == 0) _cancelCommunicationRequest?.Invoke();            
            _pauseRequest++;            
            _wait?.Set();
        }

        /// <summary>
        /// Each Resume undoes one Pause; with two Pause calls the loop resumes only after the
        /// second Resume brings the counter to 0.
        /// </summary>
        public void Resume()
        {
            if (_isTerminated) return;

            _pauseRequest--;
            _wait?.Set();
        }        

        /// <summary>
        /// Each pass either waits while paused, or chooses one job, runs it and waits; the loop
        /// ends only when _isTerminated is set, and then it disposes the event.
        /// </summary>
        private void Run()
        {
            if (_isTerminated) return;
            
            do
            {
                //Jor job execution collected
                CommunicationJob job = null;

                //check for pause appliance allows communication or pause is requested
                if (_pauseRequest > 0 || VvoDeviceCommunication.CommunicationToken.WaitingTasks > 0)
                {
                    // While paused, the loop checks again at least once per second or as soon as
                    // any public method signals _wait.
                    _state = State.Paused;
                    _wait?.WaitOne(1000);
                    continue;
                }                

                //check for next job to execute
                lock(_lockObject)
                {
                    // An empty queue is refilled with one turn per registered reader in fixed
                    // order: status, dynamic values, trend, echo, impedance curve.
                    if(_nextActions.Count == 0)
                    {
                        if (_statusJob != null || _dynValJob != null || _serviceRecordingTrendJob != null || _serviceRecordingEchoJob != null || _serviceRecordingImpedancCurveJob != null)
                        {
                            if (_statusJob != null)
                            {
                                _nextActions.Add(State.ExecutingStatus);
                            }
                            if(_dynValJob != null)
                            {
                                _nextActions.Add(State.ExecutingDynVal);
                            }
                            if(_serviceRecordingTrendJob != null)
                            {
                                _nextActions.Add(State.ExecutingServiceRecordingTrend);
                            }
                            if (_serviceRecordingEchoJob != null)
                            {
                                _nextActions.Add(State.ExecutingServiceRecordingEcho);
                            }
                            if (_serviceRecordingImpedancCurveJob != null)
                            {
                                _nextActions.Add(State.ExecutingServiceRecordingImpedancCurve);
                            }
                        }
                    }

                    // The status reader has top priority. For example, with status and
                    // dynamic-value readers registered, the refill gives [Status, DynVal], the
                    // first pass runs status, the second runs dynamic values, and the empty queue
                    // is then refilled.
                    if (_statusJob != null && _nextActions.Contains(State.ExecutingStatus))
                    {
                        job = _statusJob;
                        _state = State.ExecutingStatus;
                        // If status is the only registered reader, its entry stays in the queue,
                        // so it runs on every pass without a refill.
                        if(_dynValJob != null || _serviceRecordingTrendJob != null || _serviceRecordingEchoJob != null || _serviceRecordingImpedancCurveJob != null)
                        {
                            _nextActions.Remove(State.ExecutingStatus);
                        }
                    }
                    else if(_dynValJob != null && _nextActions.Contains(State.ExecutingDynVal))
                    {
                        // The remaining readers each run once per refill, in the order of this
                        // chain.
                        job = _dynValJob;
                        _state = State.ExecutingDynVal;
                        _nextActions.Remove(State.ExecutingDynVal);
                    }
                    else if(_serviceRecordingTrendJob != null && _nextActions.Contains(State.ExecutingServiceRecordingTrend))
                    {
                        job = _serviceRecordingTrendJob;
                        _state = State.ExecutingServiceRecordingTrend;
                        _nextActions.Remove(State.ExecutingServiceRecordingTrend);
                    }
                    else if (_serviceRecordingEchoJob != null && _nextActions.Contains(State.ExecutingServiceRecordingEcho))
                    {
                        job = _serviceRecordingEchoJob;
                        _state = State.ExecutingServiceRecordingEcho;
                        _nextActions.Remove(State.ExecutingServiceRecordingEcho);
                    }
                    else if(_serviceRecordingImpedancCurveJob != null && _nextActions.Contains(State.ExecutingServiceRecordingImpedancCurve))
                    {
                        job = _serviceRecordingImpedancCurveJob;
                        _state = State.ExecutingServiceRecordingImpedancCurve;
                        _nextActions.Remove(State.ExecutingServiceRecordingImpedancCurve);
                    }                    
                }

                // Entries left for readers that are no longer registered are dropped so the queue
                // can be refilled.
                if (job == null)
                {
                    // Clearing makes the next pass refill the queue from the readers that are
                    // registered now.
                    lock (_lockObject)
                    {
                        _nextActions.Clear();
                    }
                }

                //execute the job
                if (IsConnected)
                {
                    // Exceptions from a job are swallowed, so one failing reader cannot stop the
                    // loop.
                    try
                    {
                        job?.Execute();
                    }
                    catch(Exception) { }
                }

                //wait until next cycle
                _state = State.Waiting;
                // Polls every 500 ms while a status or dynamic-value reader is registered and
                // every 10 s otherwise; a registration or other signal ends the wait early.
                int timeout = (_statusJob == null && _dynValJob == null) ? 10000 : 500;                    
                _wait?.WaitOne(timeout);
                
            } while (!_isTerminated);

            // Reached only after termination; the field is nulled so that later calls that check
            // _wait with a null test skip it.
            _wait?.Dispose();
            _wait = null;
        }
    }

    /// <summary>
    /// Wraps a delegate that receives a fresh CancellationTokenSource on every execution.
    /// </summary>
    public class CommunicationJob
    {
        /// <summary>
        /// Refers to the source of the latest execution only; it is null until Execute has run
        /// once.
        /// </summary>
        private CancellationTokenSource _cancel;

        public string Id { get; set; }
        public Action<CancellationTokenSource> ExecuteJob { get; set; }

        /// <summary>
        /// Cancels only the execution in progress or the last one; a Cancel before the next Execute
        /// has no effect on that next run.
        /// </summary>
        public void Cancel()
        {
            _cancel?.Cancel();
        }

        public void Execute()
        {
            // A new source for each run lets a job run normally again after Pause or
            // re-registration cancelled its previous run.
            _cancel = new CancellationTokenSource();
            ExecuteJob?.Invoke(_cancel);
        }

    }
}
