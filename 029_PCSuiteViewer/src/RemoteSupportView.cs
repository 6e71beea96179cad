/*
 * The viewer's remote-support page: loads a remote-support log file (.arsl) and shows what it
 * holds, as read-only text.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace PCSuiteViewer
{
    public class RemoteSupportView : UserControl
    {
        private readonly TextBox _Text = new TextBox
        {
            IsReadOnly = true,
            TextWrapping = TextWrapping.NoWrap,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        };

        public RemoteSupportView()
        {
            Content = _Text;
        }

        public void LoadDataFromFile(string filePath)
        {
            _Text.Text = File.ReadAllText(filePath);
        }
    }
}
