/*
 * Base class for running one test: it sends the test's parameters in bulk, tracks pause and abort
 * flags, and reports through the settable callbacks. A subclass calls the base StartTest to reset
 * the flags, then SendInitialParams. When the bulk send finishes without an error and without an
 * abort, OnSentInitParams runs, and a subclass can override it to go on with the test.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using TesterLib.Models;

namespace TesterLib.Tests
{
    abstract class RunTestBase
    {
        private readonly BulkSender _BulkSender = new BulkSender(true);

        public Action<string> OnError { get; set; }
        public Action<string> OnStatus { get; set; }
        public Action<string> OnPaused { get; set; }
        public Action<TestResultBase> OnTestEnded { get; set; }

        public bool IsPaused { get; private set; }

        protected bool IsAborted { get; private set; }

        #region Constructor

        protected RunTestBase()
        {
            // This handler is attached once, so the same sender serves every test this runner
            // starts. After Abort, send errors are not reported and OnSentInitParams is not
            // called.
            _BulkSender.OnDone +=
                (List<SyvaZoEventArgs> r, string e) =>
                    {
                        if (!string.IsNullOrEmpty(e) && !IsAborted)
                        {
                            OnError?.Invoke(e);
                            return;
                        }

                        if (!IsAborted)
                        {
                            OnSentInitParams();
                        }
                    };
        }

        #endregion // Constructor

        #region Virtual methods

        public virtual void StartTest(TestBaseModel test)
        {
            OnStatus?.Invoke("Downloading test parameters");

            IsPaused = false;
            IsAborted = false;
        }

        public virtual void Pause()
        {
            IsPaused = true;
        }

        public virtual void Resume()
        {
            IsPaused = false;
        }

        public virtual void Abort()
        {
            IsAborted = true;

            _BulkSender.Stop();
        }

        #endregion // Virtual methods

        #region Helper Methods

        protected void SendInitialParams(TestBaseModel test, List<string> p)
        {
            // The file's parameters come first, then the test-specific ones in p. Building a new
            // list leaves BrowseFileM.Parameters unchanged.
            var param = new List<string>(test.BrowseFileM.Parameters);
            param.AddRange(p);

            _BulkSender.Send(param);
        }

        protected virtual void OnSentInitParams()
        {
        }

        #endregion // Helper Methods
    }
}
