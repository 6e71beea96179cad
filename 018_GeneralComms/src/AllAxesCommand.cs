/*
 * Sends the same command to every axis in one bulk run, putting the string from
 * NumbersHelper.ToAxisStr before the command text for each axis index.
 */
using SyvaZo;
using GeneralServices;
using PCSuiteCommons;
using System.Collections.Generic;

namespace GeneralComms
{
    public class AllAxesCommand
    {
        /// <summary>
        /// No OnDone handler is attached, so replies are discarded. With haltOnError false and no
        /// IsContinueOnError handler, errors do not stop the run.
        /// </summary>
        private readonly BulkSender _Send = new BulkSender(haltOnError: false)
        {
            SuppressErrorMessage = true
        };

        public void Start(string command)
        {
            int numOfAxes = CommAPIWrapper.IdentityContainer.NumberOfAxes;
            var bulkCmds = new List<string>();
            for (int i = 0; i < numOfAxes; ++i)
            {
                string axis = NumbersHelper.ToAxisStr(i);
                bulkCmds.Add(string.Format("{0}{1}", axis, command));
            }

            _Send.Send(bulkCmds);
        }
    }
}
