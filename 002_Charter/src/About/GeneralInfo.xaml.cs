/*
 * Shows a graph's descriptive metadata in text boxes and lets the user edit it in place. The four
 * editable boxes push every text change straight into the About record of the graph that
 * GraphsHandler.Instance returns for GraphParent, and RefreshData copies that record back into all
 * the boxes. GraphParent has to be set before the user types or RefreshData runs; RefreshData
 * returns early while it is null.
 */
using System.Windows;
using System.Windows.Controls;


namespace Charter.About
{
    /// <summary>
    /// Interaction logic for GeneralInfo.xaml
    /// </summary>
    public partial class GeneralInfo : UserControl
    {
        /// <summary>
        /// Key used to look up the graph in GraphsHandler.Instance.
        /// </summary>
        public string GraphParent { get; set; }

        public GeneralInfo()
        {
            InitializeComponent();

            TBOX_GraphComment.TextChanged += (s, e) =>
            {
                GraphsHandler.Instance[GraphParent].About.GraphComment = TBOX_GraphComment.Text;
            };

            TBOX_UserName.TextChanged += (s, e) =>
            {
                GraphsHandler.Instance[GraphParent].About.UserName = TBOX_UserName.Text;
            };

            TBOX_ClientName.TextChanged += (s, e) =>
            {
                GraphsHandler.Instance[GraphParent].About.ClientName = TBOX_ClientName.Text;
            };

            TBOX_ProjectName.TextChanged += (s, e) =>
            {
                GraphsHandler.Instance[GraphParent].About.ProjectName = TBOX_ProjectName.Text;
            };
        }

        public void RefreshData()
        {
            if (GraphParent == null)
                return;

            GraphAboutData about = GraphsHandler.Instance[GraphParent].About;
            TBOX_FileVersion.Text = about.FileVersion;
            // Assigning the editable boxes raises their TextChanged handlers, which write the same
            // values back into about.
            TBOX_GraphComment.Text = about.GraphComment;
            TBOX_GenerationTime.Text = about.RecordingTime;
            // The application name comes from the main window's assembly, and the version stored
            // in the record is appended to it.
            TBOX_RecordingApplication.Text = Application.Current.MainWindow.GetType().Assembly.GetName().Name + " " + about.RecordingApplicationVersion;
            TBOX_ControllerType.Text = about.ControllerType;
            TBOX_ControllerVersion.Text = string.IsNullOrEmpty(about.ControllerFwVersion) ? "NA" : about.ControllerFwVersion;
            TBOX_UserName.Text = about.UserName;
            TBOX_ClientName.Text = about.ClientName;
            TBOX_ProjectName.Text = about.ProjectName;
        }
    }
}
