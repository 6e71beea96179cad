/*
 * Holds one tool page together with its IMainTool and optional IPageWithStatus views, its
 * description and an optional graphic viewer. Connect, Disconnect and AxisChanged go to the tool
 * first and then to the viewer when there is one, and leaving the page needs both to agree. Tool
 * must be set before these calls, since they use BaseInterface without a null check.
 */
using System;
using System.Windows.Controls;
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls.Menus;

namespace PCSuite.HelperClasses
{
	internal class ToolContainer
	{
		private UserControl _Tool;
		private GraphicViewerControl _GraphicViewer;

		public IMainTool BaseInterface { get; private set; }
		public IPageWithStatus StatusInterface { get; private set; }
		public string ToolClassName { get; private set; }
		public ToolDescription Description { get; set; }

		public UserControl Tool
		{
			get => _Tool; 
			set
			{
				BaseInterface = value as IMainTool;
				// A value that isn't IMainTool throws before _Tool, StatusInterface and
				// ToolClassName change, though BaseInterface is already null by then.
				if (BaseInterface == null)
					throw new Exception($"Tool is NOT {nameof(IMainTool)}!!!\nPlease contact Cynevex for support.");
				_Tool = value;
				StatusInterface = value as IPageWithStatus;
				ToolClassName = value.GetType().Name;
			}
		}

		public GraphicViewerControl GraphicViewer
		{
			get => _GraphicViewer;
			set
			{
				_GraphicViewer = value;
				// Setting null does not clear GraphicViewerForDynamicTools, so forwarding keeps
				// reaching the last non-null viewer.
				if (value != null)
					GraphicViewerForDynamicTools = value;
			}
		}

		public GraphicViewerControl GraphicViewerForDynamicTools { get; private set; }

		//**********************************************************
		public ToolContainer(ToolDescription description)
		{
			Description = description;
		}

		//**********************************************************
		public void Connect(string axis)
		{
			BaseInterface.Connect(axis);
			GraphicViewerForDynamicTools?.Connect(axis);
		}

		//**********************************************************
		public void Disconnect()
		{
			BaseInterface.Disconnect();
			GraphicViewerForDynamicTools?.Disconnect();
		}

		//**********************************************************
		public void AxisChanged(string axis)
		{
			BaseInterface.AxisChanged(axis);
			GraphicViewerForDynamicTools?.AxisChanged(axis);
		}

		//**********************************************************
		public bool IsCanExitPage() => (GraphicViewerForDynamicTools == null || GraphicViewerForDynamicTools.IsCanExitPage()) && BaseInterface.IsCanExitPage();
	}
}
