/*
 * Dialog that edits font family, size, color and alignment for a group of text blocks at once. The
 * constructor fills the two combo boxes before reading values, so the preselected items can match
 * an entry, and then shows the first block's settings. Apply writes the current control values to
 * every block. Apply keeps the window open, Apply & Close also closes it, and Cancel or Escape
 * close without writing anything more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DrawControl.Blocks;
using DrawControl.Services;
using GeneralServices;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;

namespace DrawControl
{
    public partial class TextBlocksSettingsWindow : StyledWindow
    { 
        /// <summary>
        /// This is the list passed in, not a copy. It must hold at least one block, because the
        /// controls start from its first item.
        /// </summary>
        private readonly List<DCTextBlock> _SelectedTextBlocks;

        public TextBlocksSettingsWindow(List<DCTextBlock> selectedTextBlocks)
        {
            InitializeComponent();
            _SelectedTextBlocks = selectedTextBlocks;
            LoadFontFamilies();
            LoadFontAlignments();
            InitControlsValues();
            SetupWindow();
        }

        private void InitControlsValues()
        {
            CBOX_FontFamily.SelectedItem = _SelectedTextBlocks.FirstOrDefault().FontFamily;
            IUD_FontSize.Value = (int?)_SelectedTextBlocks.FirstOrDefault().FontSize;
            // Reading the color requires the first block's TextBrush to be a SolidColorBrush.
            CP_FontColor.SelectedColor = (_SelectedTextBlocks.FirstOrDefault().TextBrush as SolidColorBrush).Color;
            CBOX_FontAlignment.SelectedItem = _SelectedTextBlocks.FirstOrDefault().TextAlignment;
        }

        private void LoadFontFamilies()
        {
            CBOX_FontFamily.ItemsSource = Fonts.SystemFontFamilies;
        }

        private void LoadFontAlignments()
        {
            CBOX_FontAlignment.ItemsSource = Enum.GetValues(typeof(TextAlignment));
        }

        #region Control Buttons Actions

        private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BTN_ApplyAndClose_Click(object sender, RoutedEventArgs e)
        {
            Apply();
            Close();
        }

        private void BTN_Apply_Click(object sender, RoutedEventArgs e)
        {
            Apply();
        }

        private void Apply()
        {
            foreach (var dcTextBlock in _SelectedTextBlocks)
            {
                var diagramItem = (DiagramItem)dcTextBlock;
                diagramItem.FontFamily = CBOX_FontFamily.SelectedItem as FontFamily;
                // Size and color must both have values here. Every block gets its own new brush of
                // the chosen color.
                diagramItem.FontSize = IUD_FontSize.Value.Value;
                diagramItem.TextBrush = new SolidColorBrush(CP_FontColor.SelectedColor);
                diagramItem.TextAlignment = (TextAlignment)CBOX_FontAlignment.SelectedItem;
            }
        }

        #endregion

        #region SetupWindow

        private void SetupWindow()
        {
            SetWindowPosition();
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                    Close();
            };
        }

        private void SetWindowPosition()
        {
            // The window is owned by the main window and is centered on screen when its Loaded
            // event fires.
            Owner = Application.Current.MainWindow;
            Loaded += (object sender, RoutedEventArgs args) => { WindowPositionHelper.MoveToScreenCenter(this, null); };
        }

        #endregion
    }
}
