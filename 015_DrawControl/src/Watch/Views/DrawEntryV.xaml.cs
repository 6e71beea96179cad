/*
 * Row control for one watch entry; its constructor sets DataContext to itself, but DrawEntriesList
 * replaces it with the DrawEntryM its bindings read.
 */
using DrawControl.Watch.Models;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons;

namespace DrawControl.Watch.Views
{
    /// <summary>
    /// Interaction logic for DrawEntryV.xaml
    /// </summary>
    public partial class DrawEntryV : StyledUserControl
    {
        public DrawEntryV()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
