/*
 * Shows a dialog that edits an include block's name, colour and chosen C header files on a copy of
 * its structure data. It writes them back to the block only when Apply or Enter passes the name
 * check. The header list is a fixed set of six standard headers, and each one whose name matches
 * an entry in the block's HeaderFiles, ignoring case, starts checked. While open, the window
 * follows the shared mode manager and locks the name box and header list in Tune mode, then
 * unsubscribes when it closes.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Enums;
using DrawControl.Models.Diagrams;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public partial class IncludesBlockDialogWnd : StyledWindow
    {
        public IncludesBlock Block { get; }
        public StructureData TempSData { get; }
        public BaseDiagramM DiagramM { get; }

        public ObservableCollection<HeaderFileItem> HeaderItems { get; }
        private string SchemeAxis => DiagramM.SchemeAxis;
        /// <summary>
        /// Rebuilt on every read in list order, so the saved HeaderFiles keep the fixed list's
        /// order rather than the order the user clicked; unchecked entries are dropped.
        /// </summary>
        private List<string> SelectedHeaders =>
                HeaderItems.Where(h => h.IsSelected)
                   .Select(h => h.Name)
                   .ToList();

        public IncludesBlockDialogWnd(IncludesBlock block, BaseDiagramM diagramM)
        {
            InitializeComponent();
            TempSData = new StructureData(block.SData);
            Block = block;
            DiagramM = diagramM;

            HeaderItems = new ObservableCollection<HeaderFileItem>
            {
                new HeaderFileItem { Name = "stdio.h" },
                new HeaderFileItem { Name = "stdlib.h" },
                new HeaderFileItem { Name = "math.h" },
                new HeaderFileItem { Name = "stdbool.h" },
                new HeaderFileItem { Name = "stddef.h" },
                new HeaderFileItem { Name = "stdarg.h" },
            };

            foreach (string header in block.HeaderFiles)
            {
                // A header saved on the block but absent from the fixed list finds no match here,
                // and because Apply replaces HeaderFiles with the checked items, it is not kept.
                HeaderFileItem item = HeaderItems.FirstOrDefault(h => string.Equals(h.Name, header, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                    item.IsSelected = true;
            }

            // Sets the lock state once for the current mode, then keeps it current through the
            // event; the handler is removed on Closing so the singleton's event no longer
            // references this window.
            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            DCModeManager.Instance.DCModeChanged += UpdateControlsByMode;
            Closing += (s, e) =>
            {
                DCModeManager.Instance.DCModeChanged -= UpdateControlsByMode;
            };

            DataContext = this;
            SetupWindow();
        }

        private void UpdateControlsByMode(DCModes mode, string schemeAxis)
        {
            if (schemeAxis != SchemeAxis)
                return;

            bool isTuneMode = mode == DCModes.Tune;
            TBOX_Name.IsEnabled = !isTuneMode;
            LBOX_Headers.IsEnabled = !isTuneMode;
        }

        private void BTN_CancelClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void BTN_ApplyClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            Apply();
        }

        private void Apply()
        {
            if (!CheckIfValidName())
                return;

            UpdateOriginalBlockData();
            Close();
        }

        private bool CheckIfValidName()
        {
            bool nameExist = ItemsNameManager.DoesItemNameExist(TempSData.Name, DiagramM, Block);
            // On a clash the message stays visible, the window stays open and nothing is written
            // to the block.
            if (nameExist)
            {
                TBLOCK_Error.Text = Local.Format(Local.DesignMain_NameAlreadyTaken, TempSData.Name);
                return false;
            }

            return true;
        }

        private void UpdateOriginalBlockData()
        {
            // Only these fields are copied back; the rest of TempSData is dropped with the window,
            // so Cancel or Escape leaves the block untouched.
            Block.SData.Name = TempSData.Name;
            Block.SData.UserComments = TempSData.UserComments;
            Block.SData.Color = TempSData.Color;
            Block.HeaderFiles = SelectedHeaders;
        }

        private void SetupWindow()
        {
            SetWindowPosition();
            PreviewKeyDown += OnPreviewKeyDown;
        }

        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                Close();
            }
            else if (e.Key == System.Windows.Input.Key.Enter)
            {
                Apply();
                // Marking Enter handled keeps the key from also reaching the focused control.
                e.Handled = true;
            }
        }

        private void SetWindowPosition()
        {
            Owner = System.Windows.Application.Current.MainWindow;
            Loaded += (sender, args) => WindowPositionHelper.MoveToScreenCenter(this);
        }
    }
}
