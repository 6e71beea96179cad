/*
 * Runs the fast (noise-injection) identification of one axis with its setup, for the begin
 * command, and passes the runner's status, result and error on. IsIdentInProcess is true from the
 * start until the runner reports an end.
 */
using System;
using System.Windows.Input;

namespace IdentificationLib.FastIdent
{
    public class FastIdentHandler
    {
        readonly FastIdentRunner _Runner = new FastIdentRunner();

        public FastIdentSetupM Setup { get; }
        public string Axis { get; set; } = "A";
        public bool IsIdentInProcess { get; private set; }
        public ICommand BeginFastIdentCommand { get; }

        public Action<string> OnStatus { get; set; }
        public Action<IdentResults> OnDone { get; set; }
        public Action<string> OnError { get; set; }

        public FastIdentHandler(FastIdentSetupM setup)
        {
            Setup = setup;
            BeginFastIdentCommand = new CommandBeginFastIdent(this);
            _Runner.OnStatus += s => OnStatus?.Invoke(s);
            _Runner.OnDone += r => { IsIdentInProcess = false; OnDone?.Invoke(r); };
            _Runner.OnError += e => { IsIdentInProcess = false; OnError?.Invoke(e); };
            _Runner.Aborted += () => IsIdentInProcess = false;
        }

        public void BeginNoiseInjectIdent()
        {
            IsIdentInProcess = true;
            _Runner.Start(Axis, Setup);
        }

        public void Abort()
        {
            _Runner.Abort();
        }
    }
}
