/*
 * Shows three frequency-response properties of one graph, looked up in GraphsHandler by the
 * GraphParent key each time RefreshData is called.
 */
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using SyvaZo;

namespace Charter.About
{
    public partial class FrequencyResponse : UserControl
    {
        public FrequencyResponse()
        {
            InitializeComponent();
        }

        public void RefreshData()
        {
            // Without a key nothing is looked up, and the text boxes keep whatever they last
            // showed.
            if (GraphParent == null)
                return;
            TBOX_FreqRespFileType.Text = GraphsHandler.Instance[GraphParent].About.FrequencyResponseFileType;
            TBOX_FreqRespType.Text = GraphsHandler.Instance[GraphParent].About.FrequencyResponseType;
            TBOX_TransFuncType.Text = GraphsHandler.Instance[GraphParent].About.TransferFunctionType;
        }

        public string GraphParent
        {
            get;
            set;
        }
    }
}
