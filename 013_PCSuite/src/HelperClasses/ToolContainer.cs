/*
 * Wraps a tool control and its optional graphic viewer so the caller can drive both as one.
 * Connect, Disconnect and AxisChanged go first to the tool's IMainTool interface, then to the
 * viewer if there is one. Tool must be assigned before any of these calls, because BaseInterface
 * is only set there.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using QualaTix;
using GeneralServices.Interfaces;
using DataRecLib;
using GeneralServices;
using GeneralComms;
using PCSuiteControls.Menus;
using PCSuiteCommons;

namespace PCSuite.HelperClasses
{
    // Container for the Tools and their helper classes (e.g. gratphic interface)
    class ToolContainer
    {
        UserControl _Tool;
        GraphicViewerControl _GraphicViewer;

        /// <summary>
        /// Null until Tool is set; Connect, Disconnect, AxisChanged and IsCanExitPage dereference
        /// it without a check.
        /// </summary>
        public IMainTool BaseInterface { get; private set; }
        /// <summary>
        /// Optional: null when the tool does not implement IPageWithStatus.
        /// </summary>
        public IPageWithStatus StatusInterface { get; private set; }
        public string ToolClassName { get; private set; }

        public ToolDescription Description { get; set; }

        public UserControl Tool
        {
            get { return _Tool; }
            set
            {
                BaseInterface = value as IMainTool;
                // A null value or a control without IMainTool throws here, before _Tool is
                // replaced.
                if (BaseInterface == null)
                    throw new Exception(Local.Format(Local.ToolNotIMainTool,CommonStrings.ContactForSupport));
                _Tool = value;
                StatusInterface = value as IPageWithStatus;
                this.ToolClassName = value.GetType().Name;
            }
        }
        public GraphicViewerControl GraphicViewer
        {
            get { return _GraphicViewer; }
            set {
                _GraphicViewer = value;
                if (value != null) {
                    // Setting null clears GraphicViewer but keeps this copy, so calls still go to
                    // the last viewer that was assigned.
                    GraphicViewerForDynamicTools = value;
                }
            }
        }
        public GraphicViewerControl GraphicViewerForDynamicTools { get; private set; }

        public ToolContainer(ToolDescription description)
        {
            this.Description = description;
        }

        public void Connect(string axis)
        {
            this.BaseInterface.Connect(axis);
            this.GraphicViewerForDynamicTools?.Connect(axis);
        }

        public void Disconnect()
        {
            this.BaseInterface.Disconnect();
            this.GraphicViewerForDynamicTools?.Disconnect();
        }

        public void AxisChanged(string axis)
        {
            this.BaseInterface.AxisChanged(axis);
            this.GraphicViewerForDynamicTools?.AxisChanged(axis);
        }

        public bool IsCanExitPage()
        {
            // Both sides must allow the exit. The viewer is asked first and short-circuits: if it
            // refuses, the tool is never asked. No viewer counts as consent.
            return ( ((GraphicViewerForDynamicTools == null) || GraphicViewerForDynamicTools.IsCanExitPage())
                  && BaseInterface.IsCanExitPage()
                  );
        }
    }
}
