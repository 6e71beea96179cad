using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GeneralServices.ApplicationNotes;
using QualaTix;
using PCSuiteCommons;

namespace PCSuiteControls.Menus;

public partial class ApplicationNotesButton : StyledUserControl {
    /// <summary>
    /// Replaced by the list from the service on each click, not only cleared.
    /// </summary>
    private List<ApplicationNoteFile> _currentNotes = new();
    private string _currentWindowName;
    /// <summary>
    /// Together with _lastHasNotes, this caches the last lookup, so returning to the same window
    /// name skips the service query.
    /// </summary>
    private string _lastCheckedWindowName;
    private bool _lastHasNotes;
    private bool _isInitialized;


    public ApplicationNotesButton() {
        this.InitializeComponent();
        // Stays collapsed until Initialize succeeds, so the button does not appear before the
        // notes service is ready.
        this.Visibility = Visibility.Collapsed;
    }
    /// <summary>
    /// Can be retried: if the service has not loaded yet, _isInitialized stays false and a later
    /// call runs again.
    /// </summary>
    public void Initialize() {
        if (this._isInitialized) {
            return;
        }

        this._isInitialized = ApplicationNotesService.Instance.IsLoaded;

        if (this._isInitialized) {
            this.SetIconUri();
            this.UpdateVisibility();
        }
    }
    /// <summary>
    /// Calls made before initialization, with an empty name, or with the current name are ignored,
    /// so the visibility is only recomputed when the window actually changes.
    /// </summary>
    public void SetCurrentWindow(string windowName) {
        if (!this._isInitialized) {
            return;
        }
        if (string.IsNullOrEmpty(windowName)) {
            return;
        }
        if (string.Equals(this._currentWindowName, windowName, StringComparison.Ordinal)) {
            return;
        }

        this._currentWindowName = windowName;
        this.UpdateVisibility();
    }

    /// <summary>
    /// Leaves the icon unchanged when no tool data or icon URI is found.
    /// </summary>
    private void SetIconUri() {
        LocalizedToolData toolData = LocalizedToolDataProvider.GetToolData("ApplicationNotes");
        if (toolData?.IconSvgUri != null) {
            this.SVG_Icon.Source = toolData.IconSvgUri;
        }
    }
    /// <summary>
    /// Once initialized the button stays visible; a window without notes shows it at half opacity
    /// and disabled rather than hiding it.
    /// </summary>
    private void UpdateVisibility() {
        if (!this._isInitialized) {
            this.Visibility = Visibility.Collapsed;
            return;
        }

        bool hasNotes;
        if (string.Equals(this._lastCheckedWindowName, this._currentWindowName, StringComparison.Ordinal)) {
            hasNotes = this._lastHasNotes;
        }
        else {
            hasNotes = !string.IsNullOrEmpty(this._currentWindowName) && ApplicationNotesService.Instance.HasNotesForWindow(this._currentWindowName);
            this._lastCheckedWindowName = this._currentWindowName;
            this._lastHasNotes = hasNotes;
        }

        this.Visibility = Visibility.Visible;
        this.Opacity = hasNotes ? 1.0 : 0.5;
        this.IsEnabled = hasNotes;
    }
    /// <summary>
    /// An empty window name leaves the list empty, and PopulateNotesList then shows the "not
    /// available" text.
    /// </summary>
    private void LoadNotesForCurrentWindow() {
        this._currentNotes?.Clear();

        if (string.IsNullOrEmpty(this._currentWindowName)) {
            return;
        }

        this._currentNotes = ApplicationNotesService.Instance.GetNotesForWindow(this._currentWindowName);
    }
    /// <summary>
    /// Rebuilds the popup contents from scratch on each open, so stale entries never carry over.
    /// </summary>
    private void PopulateNotesList() {
        this.SP_NotesList.Children.Clear();
        this.BRD_Status.Visibility = Visibility.Collapsed;

        // A null list from the service is treated as having no notes.
        if (this._currentNotes == null || this._currentNotes.Count == 0) {
            TextBlock noNotesText = new() {
                Text = Local.NotAvailable,
                Style = (Style)this.Resources["NoNotesTextStyle"]
            };
            this.SP_NotesList.Children.Add(noNotesText);
            return;
        }

        foreach (ApplicationNoteFile note in this._currentNotes) {
            Border noteItem = this.CreateNoteItem(note);
            this.SP_NotesList.Children.Add(noteItem);
        }

        this.BRD_Status.Visibility = Visibility.Visible;
        // The status line shows the number of documents, for example 3 for three files.
        this.TBLOCK_Status.Text = Local.Format(Local.AppNotes_DocumentsAvailable, this._currentNotes.Count);
    }
    private Border CreateNoteItem(ApplicationNoteFile note) {
        Border noteItem = new() {
            Style = (Style)this.Resources["NoteItemStyle"],
            Tag = note
        };

        // The note travels in Tag; NoteItem_Click reads it back with a pattern match.
        noteItem.MouseLeftButtonUp += this.NoteItem_Click;

        StackPanel content = new() {
            Orientation = Orientation.Vertical
        };

        // File name
        TextBlock fileNameText = new() {
            Text = note.DisplayName,
            TextWrapping = TextWrapping.Wrap,
            FontWeight = FontWeights.Medium
        };
        content.Children.Add(fileNameText);

        // File size
        TextBlock fileSizeText = new() {
            Text = note.DisplaySize,
            FontSize = 10,
            Foreground = System.Windows.Media.Brushes.Gray
        };
        content.Children.Add(fileSizeText);

        noteItem.Child = content;
        return noteItem;
    }
    /// <summary>
    /// The URL is opened through the shell's default handler. Failures, including those from the
    /// service, are reported in an error dialog instead of propagating.
    /// </summary>
    private void OpenNoteInBrowser(ApplicationNoteFile note) {
        if (note == null) {
            return;
        }

        try {
            string downloadUrl = ApplicationNotesService.Instance.GetDownloadUrl(note);
            if (!string.IsNullOrEmpty(downloadUrl)) {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo {
                    FileName = downloadUrl,
                    UseShellExecute = true
                });
            }
        }
        catch (Exception ex) {
            ModalDialogHandler.Instance.Show(Local.HelpFrame_AppNotes, Local.Format(Local.AppNotes_FailedToOpenDocument, ex.Message), EDialogTheme.ERROR);
        }
    }
    private void Button_Click(object sender, MouseButtonEventArgs e) {
        // Also checked here because the Border's mouse handler is attached directly and the button
        // is disabled when there are no notes.
        if (!this.IsEnabled) {
            return;
        }

        // Notes are fetched again on every click, so the popup reflects the service's current
        // data.
        this.LoadNotesForCurrentWindow();
        this.PopulateNotesList();
        this.POPUP_Notes.IsOpen = true;
    }
    private void NoteItem_Click(object sender, MouseButtonEventArgs e) {
        if (sender is not Border { Tag: ApplicationNoteFile note }) {
            return;
        }
        // The popup is closed before launching, so it does not stay open over the opened document.
        this.POPUP_Notes.IsOpen = false;
        this.OpenNoteInBrowser(note);
    }
}
