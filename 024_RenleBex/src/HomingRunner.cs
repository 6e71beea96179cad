/*
 * Starts and stops a homing run on a controller user-program thread through chained asynchronous
 * messages. StartSearch records the axis and probes AProgStat from thread 1 upward, skipping
 * threads that report 1, then selects the axis, sets that axis's UserParam 11 and runs the homing
 * program on the first free thread. StopSearch clears UserParam 11, waits, and halts that same
 * thread if it still reports 1. Each path ends in OnDone, with an empty string on success or an
 * error text.
 */
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RenleBex
{
    internal class HomingRunner
    {
        public Action<string> OnDone { get; set; }

        private char _Axis;
        /// <summary>
        /// Set by StartSearch and reused by StopSearch, so stopping targets the thread that the
        /// last start chose.
        /// </summary>
        private int _HomingThread;
        private int _MaxProgStat;

        const int HomingTask = 3;
        const int SleepMs = 500;
        //==============================================
        public void StartSearch(char axis)
        {
           _Axis = axis;
           _HomingThread = 1;
           // Highest valid ProgStat index; probing past it aborts the start.
           _MaxProgStat = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ProgStat").MaxArrayIndex;
         
           SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( OnProgStatStart, $"AProgStat[{_HomingThread}]" ) );
        }

        public void StopSearch(char axis)
        {
           SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( $"{axis}UserParam[11]=0" ) );
           // The delay runs on a separate task, so the caller is not blocked before the status
           // query.
           new Task( () => {
                             Thread.Sleep(SleepMs);
                             SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( OnProgStatStop, $"AProgStat[{_HomingThread}]" ) );
                           } ).Start();
        }
        //--------------------------------------------------------------
        void OnProgStatStart(object sender, SyvaZoEventArgs e)
        {
           if( e.IsError )
           {
              OnDone?.Invoke( ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs( e ) );
              return;
           }
           // A status of 1 marks the thread as taken, so the next index is tried.
           if( e.MsgReceived == @"1" )
           {
              _HomingThread++;
              if( _HomingThread > _MaxProgStat )
              {
                 OnDone?.Invoke($@"No available User Program threads. Homing aborted");
                 return;
              }

              SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( OnProgStatStart, $"AProgStat[{_HomingThread}]" ) );
              return;
           }

           var axisIdx = NumbersHelper.ToAxisIdx(_Axis);
           SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( $"AChooseAxis[{_HomingThread}]={axisIdx}" ) );
           SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( $"AChooseAxis[13]={axisIdx}" ) );

           SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( $"{_Axis}UserParam[11]=1" ) );
           // Only this last send reports back, through OnSentCmd.
           SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( OnSentCmd, $"AProgRun[{_HomingThread}],{HomingTask}" ) );
        }

        void OnProgStatStop(object sender, SyvaZoEventArgs e)
        {
           if( e.MsgReceived == @"1" )
           {
              SyvaZo.CommAPIWrapper.Instance.Send( new SyvaZoMessage( OnSentCmd, $"AProgHalt[{_HomingThread}]" ) );
              return;
           }
           OnDone?.Invoke( e.IsError ? ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e) : "");
        }

        void OnSentCmd(object sender, SyvaZoEventArgs e)
        {
           OnDone?.Invoke( e.IsError ? ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e) : "");
        }
        //--------------------------------------------------------------
    }
}
