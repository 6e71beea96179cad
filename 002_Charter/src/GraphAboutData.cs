using System;
using SyvaZo;
using GeneralServices;
using System.Linq;

namespace Charter
{
	/// <summary>
	/// The file header shown in the About view. SetDefaultIfEmpty fills in any field left blank.
	/// </summary>
	public class GraphAboutData
	{
		public ChartsOrder Order { get; set; } = ChartsOrder.Matrix;
		public DesignData Design { get; set; }
		public string GraphComment { get; set; }
		public string FileVersion { get; set; }
		public string RecordingTime { get; set; }
		public string ControllerType { get; set; }
		public string ControllerFwVersion { get; set; }
		public string RecordingApplicationVersion { get; set; }
		public string UserName { get; set; }
		public string ClientName { get; set; }
		public string ProjectName { get; set; }
		public string FrequencyResponseFileType { get; set; }
		public string FrequencyResponseType { get; set; }
		public string TransferFunctionType { get; set; }
		public const string FRFT_Ident = "Identification";
		public const string FRFT_Design = "Design File";
		/// <summary>
		/// The plant value is used for both identification and design files.
		/// </summary>
		public const string FRT_Ident = "Plant";
		public const string FRT_Design = "Plant";
		public const string FRT_DualStr = "Plant Dual";
		public const string FRT_ForceStr = "Plant Force";
		public const string FRT_ForcePivStr = "Plant Force PIV";
		public const string FRT_GantryDualLinear = "Plant Gantry Dual Linear";
		public const string FRT_GantryDualYaw = "Plant Gantry Dual Yaw";
		/// <summary>
		/// The smoothing applied to an identification result, kept with the file.
		/// </summary>
		public int PostProcessAmount { get; set; }
		/// <summary>
		/// Whether the model's factors may be used for EPP.
		/// </summary>
		public bool EPP_Supported { get; set; } = true;

		public bool IsPlant => FrequencyResponseType?.StartsWith(FRT_Ident) == true;
		/// <summary>
		/// A force plant without the PIV loops (not "Plant Force PIV").
		/// </summary>
		public bool IsForce => FrequencyResponseType == FRT_ForceStr;
		public bool IsForceAny => FrequencyResponseType == FRT_ForceStr || FrequencyResponseType == FRT_ForcePivStr;
		public bool IsGantry => FrequencyResponseType?.Contains("Gantry") == true;
		/// <summary>
		/// Dual data: a plain dual-loop plant, a force plant, or the linear axis of a dual-loop gantry.
		/// </summary>
		public bool IsDual => FrequencyResponseType == FRT_DualStr || IsForceAny || FrequencyResponseType == FRT_GantryDualLinear;

		public GraphAboutData()
		{
		}

		public void SetDefaultIfEmpty(string source)
		{
			if (string.IsNullOrEmpty(GraphComment))
			{
				GraphComment = "New file from " + source;
			}
			if (string.IsNullOrEmpty(FileVersion))
			{
				FileVersion = GraphFileHandler.FileVersion.ToString();
			}
			if (string.IsNullOrEmpty(RecordingTime))
			{
				RecordingTime = CommonStrings.ToDisplayDT(DateTime.Now);
			}
			// Null becomes "" so that later string use does not need null checks.
			if (string.IsNullOrEmpty(UserName))
			{
				UserName = "";
			}
			if (string.IsNullOrEmpty(ClientName))
			{
				ClientName = "";
			}
			if (string.IsNullOrEmpty(ProjectName))
			{
				ProjectName = "";
			}
			if (string.IsNullOrEmpty(ControllerType) && CommAPIWrapper.IdentityContainer != null)
			{
				// Like the firmware line below, this one has a null check on IdentityContainer.
				ControllerType = ProductsContainer.Instance.GetNameByID(CommAPIWrapper.IdentityContainer.ProductType);
			}
			if (string.IsNullOrEmpty(ControllerFwVersion) && CommAPIWrapper.IdentityContainer != null)
			{
				ControllerFwVersion = CommAPIWrapper.IdentityContainer.FirmwareVersionStr;
			}
			if (string.IsNullOrEmpty(RecordingApplicationVersion))
			{
				RecordingApplicationVersion = AssemblyVersionContainer.Version;
			}
			if (string.IsNullOrEmpty(TransferFunctionType))
			{
				TransferFunctionType = GraphAboutData.FRT_Ident;
			}
		}
	}
}
