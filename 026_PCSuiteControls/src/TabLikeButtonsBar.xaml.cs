/*
 * Shows a row of read-only, non-focusable TextBoxes in a uniform grid that act as tab-like
 * buttons, each identified by its key (its text unless a key is given). Clicking one, or calling
 * ClickButton with its key, restores every button to the control's background, tints the chosen one and raises
 * ButtonClickedEvent with its key. Only one button is highlighted at a time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GeneralServices;

namespace PCSuiteControls
{
    /// <summary>
    /// Interaction logic for TabLikeButtonsBar.xaml
    /// </summary>
    public partial class TabLikeButtonsBar : UserControl
    {
        #region Properties

        /// <summary>
        /// Holds the text of the button clicked last; RemoveButton, RenameButton and ClearButtons
        /// leave it unchanged.
        /// </summary>
        public string SelectedText { get; set; }

        /// <summary>
        /// The key of the button clicked last; a button added by text alone is keyed by its text.
        /// </summary>
        public string SelectedTabKey { get; private set; }

        /// <summary>
        /// Height and width of each button; NaN (the default) lets the grid size them.
        /// </summary>
        public double TabsHeight { get; set; } = double.NaN;
        public double TabsWidth { get; set; } = double.NaN;

        /// <summary>
        /// Whether the selected button is marked by its background (the default) or by its text
        /// colour, SelectionFG.
        /// </summary>
        public ETabSelectionType SelectionType { get; set; } = ETabSelectionType.BackGround;
        public Brush SelectionFG { get; set; } = Brushes.SteelBlue;

        #endregion
        
        #region Events

        public event SimpleEvent ButtonClickedEvent;

        #endregion

        #region Do's-n-Don'ts

        private static readonly Thickness _BorderThickness = new Thickness(0.5);
        /// <summary>
        /// A single shared brush marks the selected button.
        /// </summary>
        private static readonly SolidColorBrush _SelectedButtonColor = new SolidColorBrush { Color = Colors.SteelBlue, Opacity = 0.5 };

        #endregion

        #region Set

        /// <summary>
        /// This setter is write-only: it adds the button if it is new and then selects it, which
        /// also raises ButtonClickedEvent.
        /// </summary>
        public string SetSingleButtonText
        {
            set
            {
                AddButton(value);
                ClickButton(value);
            }
        }

        #endregion

        #region Constructor

        public TabLikeButtonsBar()
        {
            InitializeComponent();
        }

        #endregion

        #region Functions

        /// <summary>
        /// The key is the identity, so a duplicate key is ignored; the cast assumes BAR_Main holds
        /// only TextBoxes.
        /// </summary>
        public void AddButton(string buttonText)
        {
            AddButton(buttonText, buttonText);
        }

        /// <summary>
        /// Adds a button that shows buttonText and is found, clicked and reported by key (held in
        /// its Tag), so the shown text may be localized.
        /// </summary>
        public void AddButton(string key, string buttonText)
        {
            foreach (var child in BAR_Main.Children)
            {
                if ((string)((TextBox)child).Tag == key)
                {
                    return;
                }
            }

            // Each new button copies the control's Background at this moment; ClickedEvent later
            // resets every button to the control's current Background.
            TextBox newTextBox = new TextBox()
            {
                Text = buttonText,
                Tag = key,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                IsReadOnly = true,
                Focusable = false,
                BorderBrush = Brushes.DarkGray,
                BorderThickness = _BorderThickness,
                Background = Background,
                Height = TabsHeight,
                Width = TabsWidth,
            };
            // The tunneling Preview event fires before the TextBox handles the press itself.
            newTextBox.PreviewMouseLeftButtonDown += ClickedEvent;
            // Shows an arrow instead of the text cursor over the read-only box.
            newTextBox.MouseEnter += TextBox_MouseEnter;

            BAR_Main.Children.Add(newTextBox);
        }

        /// <summary>
        /// Gives the button of oldKey a new key and a new shown text.
        /// </summary>
        public void RenameButton(string oldKey, string newKey, string newText)
        {
            foreach (TextBox child in BAR_Main.Children)
            {
                if ((string)child.Tag == oldKey)
                {
                    child.Tag = newKey;
                    child.Text = newText;
                    return;
                }
            }
        }

        public void RenameButton(string oldName, string newName)
        {
            RenameButton(oldName, newName, newName);
        }


        /// <summary>
        /// Returning right after Remove is needed because changing Children while the foreach is
        /// still running throws.
        /// </summary>
        public void RemoveButton(string buttonText)
        {
            foreach (TextBox child in BAR_Main.Children)
            {
                if ((string)child.Tag == buttonText)
                {
                    BAR_Main.Children.Remove(child);
                    return;
                }
            }
        }

        public void ClearButtons()
        {
            BAR_Main.Children.Clear();
        }

        /// <summary>
        /// Calls the handler directly with null arguments, so the outcome is the same as a real
        /// click; an unknown key does nothing.
        /// </summary>
        public void ClickButton(string buttonText)
        {
            foreach (TextBox child in BAR_Main.Children)
            {
                if ((string)child.Tag == buttonText)
                {
                    ClickedEvent(child, null);
                    return;
                }
            }
        }

        #endregion


        #region TextBox Event Handling

        /// <summary>
        /// The event fires even when the clicked button was already selected.
        /// </summary>
        private void ClickedEvent(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TextBox currentText))
            {
                return;
            }

            foreach (TextBox child in BAR_Main.Children)
            {
                child.Background = Background;
                child.Foreground = Foreground;
            }

            SelectedText = currentText.Text;
            SelectedTabKey = (string)currentText.Tag;
            if (SelectionType == ETabSelectionType.ForeGround)
                currentText.Foreground = SelectionFG;
            else
                currentText.Background = _SelectedButtonColor;
            ButtonClickedEvent?.Invoke(this, new SimpleEvent_EventArgs((string)currentText.Tag));
        }

        private void TextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Control)sender).Cursor = Cursors.Arrow;
        }
        #endregion
    }

    public enum ETabSelectionType
    {
        BackGround,
        ForeGround,
    }
}
