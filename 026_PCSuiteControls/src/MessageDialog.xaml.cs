/*
 * Shows a themed modal message window and reports which button closed it. ShowModalDialog sets the
 * button captions, header, body and theme brushes, then blocks in ShowDialog. On load the window
 * positions itself relative to its owner. Each button handler records its choice in ClickedButton
 * and closes the window, and a plain string body is clipped and split into lines before display.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using GeneralServices;

namespace PCSuiteControls
{
  /// <summary>Interaction logic for MessageDialog.xaml</summary>
  public partial class MessageDialog : Window
  {
    public static SolidColorBrush InfoBG_Brush { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDCDCDC"));
    public static SolidColorBrush InfoFG_Brush { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF696969"));
    public static SolidColorBrush InfoFG_Text_Brush { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF808080"));

    public static SolidColorBrush ErrBG_Brush { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEEB4B4"));
    public static SolidColorBrush ErrFG_Brush { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC9040C"));
    public static SolidColorBrush ErrFG_Text_Brush { get; } = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF696969"));
    private static readonly char[] _Splitter = new char[] {'\n', '\r'};

    private readonly Thickness _NormalMargin;
    private readonly Thickness _MaximizedMargin;

    /// <summary>
    /// The character limit is applied before the line limit, so a long body is first cut to 2000
    /// characters and then to 50 lines.
    /// </summary>
    private const int MaxChars = 2000;
    private const int MaxLines = 50;

    public EButtons ClickedButton { get; private set; }
    public MessageDialog()
    {
      InitializeComponent();
      _NormalMargin = (Thickness)FindResource("ModalMessageMargin");
      _MaximizedMargin = (Thickness)FindResource("ModalMessageMaximizedMargin");
    }

    /// <summary>
    /// The Yes button is always shown, captioned OK unless another caption is given; an empty No or
    /// Cancel caption hides that button. A body that is neither a string nor a FlowDocument leaves
    /// the previous document in place. ClickedButton is reset to Cancel just before showing, so
    /// closing the window without a button reports Cancel.
    /// </summary>
    public void ShowModalDialog(string header, object body, EDialogTheme theme, string btnYes = "", string btnNo = "", string btnCancel = "", bool isShowCheckBox = false)
    {
      BTN_Yes.Content = String.IsNullOrEmpty(btnYes) ? "OK" : btnYes;
      SetBtnState(BTN_No, btnNo);
      SetBtnState(BTN_Cancel, btnCancel);
      MsgHeader.Text = header;
      string strBody = body as string;
      if (strBody != null)
        SetMessageBody(strBody);
      else if (body is FlowDocument document)
        MsgBody.Document = document;
      // Hidden rather than Collapsed keeps the checkbox's layout space.
      CHECKB_DontShowAgain.Visibility = isShowCheckBox ? Visibility.Visible : Visibility.Hidden;

      // Themes other than ERROR and INFO keep whatever brushes the window already has.
      switch (theme)
      {
        case EDialogTheme.ERROR:
          BRDR_Balloon.Background = ErrBG_Brush;
          BRDR_Header.BorderBrush = ErrFG_Brush;
          MsgHeader.Foreground = ErrFG_Brush;
          MsgBody.Foreground = ErrFG_Text_Brush;
          MsgBody.Background = ErrBG_Brush;
          break;

        case EDialogTheme.INFO:
          BRDR_Balloon.Background = InfoBG_Brush;
          BRDR_Header.BorderBrush = InfoFG_Brush;
          MsgHeader.Foreground = InfoFG_Brush;
          MsgBody.Foreground = InfoFG_Text_Brush;
          MsgBody.Background = InfoBG_Brush;
          break;
      }

      // Blocks until the window closes. ClickedButton holds the result afterwards.
      ClickedButton = EButtons.Cancel;
      ShowDialog();
    }

    private void MessageDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
      WindowPosition parentWinPos = new WindowPosition(Owner);
      WindowPositionHelper.RestoreWindowPosition(this, parentWinPos, false);

      // The margin is chosen once at load from the window state restored from the owner;
      // maximizing later does not change it.
      BRDR_Balloon.Margin = WindowState == WindowState.Maximized ? _MaximizedMargin : _NormalMargin;
      Opacity = 0.9;
    }

    private static void SetBtnState(Button btn, string content)
    {
      if (!String.IsNullOrEmpty(content))
      {
        btn.Content = content;
        btn.Visibility = Visibility.Visible;
      }
      else
        btn.Visibility = Visibility.Collapsed;
    }

    private void SetMessageBody(string body)
    {
      if (body.Length > MaxChars)
        body = body.Substring(0, MaxChars) + "...\n...(message clipped)"; // clip long messages

      // Splitting on \r and \n separately turns a Windows line ending into an empty entry, e.g.
      // "a\r\nb" gives a, empty, b, shown as three lines.
      List<string> paragraphs = body.Split(_Splitter).ToList();
      // Lines past 50 are dropped and a marker line is added, giving 51 entries.
      if (paragraphs.Count > MaxLines)
      {
        paragraphs = paragraphs.GetRange(0, MaxLines); // limit lines as well
        paragraphs.Add("(message clipped...)");
      }

      FlowDocument fd = new FlowDocument();
      Paragraph para = new Paragraph();
      // All lines go into one paragraph as runs joined by explicit line breaks, not as separate
      // paragraphs.
      for (int i=0; i<paragraphs.Count; i++)
      {
        if (i > 0)
          para.Inlines.Add(new Run("\r\n"));
        para.Inlines.Add(new Run(paragraphs[i]));
      }
      fd.Blocks.Add(para);

      MsgBody.Document = fd; // set formatted document
    }

    private void BTN_Yes_Click(object sender, RoutedEventArgs e)
    {
      // Closing ends ShowDialog, so ShowModalDialog returns with this value.
      ClickedButton = EButtons.Yes;
      Close();
    }

    private void BTN_No_Click(object sender, RoutedEventArgs e)
    {
      ClickedButton = EButtons.No;
      Close();
    }

    private void BTN_Cancel_Click(object sender, RoutedEventArgs e)
    {
      ClickedButton = EButtons.Cancel;
      Close();
    }
  }
}
