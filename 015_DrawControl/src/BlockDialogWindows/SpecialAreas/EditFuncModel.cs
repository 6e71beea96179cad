/*
 * View model for one code or expression editor that raises change notifications for WPF bindings.
 * Setting Expression also refreshes a "length / max" counter. The edit command receives this
 * model.
 */
using DrawControl.Commands;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace DrawControl.BlockDialogWindows.SpecialAreas
{
    public class EditFuncModel : INotifyPropertyChanged
    {
        private string _Expression;
        private string _CharactersAmount;
        private bool _IsEditingExpression;
        private bool _EditEnabled;
        public Action EditStateChanged { get; set; }
        public ICommand CommandEdit { get; }

        public string Expression
        {
            get { return _Expression; }
            set
            {
                _Expression = value;
                OnPropertyChanged(nameof(Expression));
                // Recomputed on every Expression set using the ExpressionMaxLength of that moment,
                // so "abc" gives "3 / 256". A later change to the limit shows only after the next
                // Expression set. Expression must not be null, because its Length is read here.
                CharactersAmount = $"{Expression.Length} / {ExpressionMaxLength}";
            }
        }

        public string CharactersAmount
        {
            get { return _CharactersAmount; }
            set
            {
                _CharactersAmount = value;
                OnPropertyChanged(nameof(CharactersAmount));
            }
        }

        public bool IsEditingExpression
        {
            get { return _IsEditingExpression; }
            set
            {
                _IsEditingExpression = value;
                OnPropertyChanged(nameof(IsEditingExpression));
            }
        }

        public bool EditEnabled
        {
            get { return _EditEnabled; }
            set
            {
                _EditEnabled = value;
                OnPropertyChanged(nameof(EditEnabled));
            }
        }
        /// <summary>
        /// Callers that need a different limit must set it before assigning Expression, or the
        /// counter shows the old maximum.
        /// </summary>
        public int ExpressionMaxLength { get; set; } = 256;

        public EditFuncModel()
        {
            CommandEdit = new EditFuncCommand(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
