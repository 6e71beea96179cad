/*
 * Binds the User Panels page's buttons to WPF commands. Each command holds the Tools_User page it
 * was built with and forwards Execute to one of the page's methods, while CanExecute, true unless
 * overridden, reads the page's state. Enabling is checked again whenever WPF's CommandManager
 * suggests a requery, so a change in page state shows on the next requery rather than through a
 * notification from these commands.
 */
using System;
using System.Globalization;
using System.Windows.Input;

namespace ToolsLib.UserPanels.Commands
{
    /// <summary>
    /// The commands of the User Panels page: each calls the page's method of the same name.
    /// </summary>
    public abstract class UserPanelsCommandBase : ICommand
    {
        /// <summary>
        /// Set once in the constructor and read by every Execute and every overridden CanExecute.
        /// </summary>
        protected readonly Tools_User Page;

        protected UserPanelsCommandBase(Tools_User page)
        {
            Page = page;
        }

        public event EventHandler CanExecuteChanged
        {
            // The handler goes to CommandManager.RequerySuggested, which WPF raises on input and
            // focus changes, so bound controls ask CanExecute again without the commands raising
            // anything themselves.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public virtual bool CanExecute(object parameter) => true;

        public abstract void Execute(object parameter);
    }

    public class CommandLoad : UserPanelsCommandBase
    {
        public CommandLoad(Tools_User page) : base(page) { }
        public override void Execute(object parameter) => Page.Load();
    }

    public class CommandAppend : UserPanelsCommandBase
    {
        public CommandAppend(Tools_User page) : base(page) { }
        public override void Execute(object parameter) => Page.Append();
    }

    public class CommandSaveAs : UserPanelsCommandBase
    {
        public CommandSaveAs(Tools_User page) : base(page) { }
        public override void Execute(object parameter) => Page.SaveAs();
    }

    public class CommandApplyAll : UserPanelsCommandBase
    {
        public CommandApplyAll(Tools_User page) : base(page) { }
        /// <summary>
        /// Apply All stays disabled while the page reports no connection.
        /// </summary>
        public override bool CanExecute(object parameter) => Page.IsConnected;
        public override void Execute(object parameter) => Page.ApplyAll();
    }

    public class CommandCancelAll : UserPanelsCommandBase
    {
        public CommandCancelAll(Tools_User page) : base(page) { }
        public override void Execute(object parameter) => Page.CancelAll();
    }

    /// <summary>The parameter is the index of the clicked cell.</summary>
    public class CommandMatrixClicked : UserPanelsCommandBase
    {
        public CommandMatrixClicked(Tools_User page) : base(page) { }
        /// <summary>
        /// Convert.ToInt32 accepts a boxed number or a numeric string from the binding, e.g. "7"
        /// gives 7; a string that is not a number throws a FormatException.
        /// </summary>
        public override void Execute(object parameter) => Page.MatrixClicked(Convert.ToInt32(parameter, CultureInfo.InvariantCulture));
    }

    public class CommandCopy : UserPanelsCommandBase
    {
        public CommandCopy(Tools_User page) : base(page) { }
        /// <summary>
        /// Copy, and Cut below, stay disabled until the page has a current entry.
        /// </summary>
        public override bool CanExecute(object parameter) => Page.CurrentEntryData != null;
        public override void Execute(object parameter) => Page.Copy();
    }

    public class CommandCut : UserPanelsCommandBase
    {
        public CommandCut(Tools_User page) : base(page) { }
        public override bool CanExecute(object parameter) => Page.CurrentEntryData != null;
        public override void Execute(object parameter) => Page.Cut();
    }

    /// <summary>Enabled once Copy or Cut ran.</summary>
    public class CommandPaste : UserPanelsCommandBase
    {
        public CommandPaste(Tools_User page) : base(page) { }
        /// <summary>
        /// Pasting needs a current entry as well, just as Copy and Cut do.
        /// </summary>
        public override bool CanExecute(object parameter) => Page.CanPaste && Page.CurrentEntryData != null;
        public override void Execute(object parameter) => Page.Paste();
    }
}
