/*
 * A WPF panel that shows whether the current, encoder and sin/cos direction settings are inverted,
 * and sends commands to toggle them. The owner fills the SmartIntTextBox values, and each change
 * rewrites that row's status box. Each invert button sends the opposite value as "key=value" for
 * Axis through one shared APISendWrapper. An encoder type of 4 swaps the encoder row for the
 * sin/cos row.
 */
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons.CustomControls;
using GeneralComms;

namespace TuningLib.Phasing {
	public partial class Direction : UserControl {
		internal string Axis { get; set; }
		
		internal SmartIntTextBox EncTypeSITB { get; } = new SmartIntTextBox();

		internal SmartIntTextBox CurrDirSITB { get; } = new SmartIntTextBox();
		internal SmartIntTextBox EncDirSITB { get; } = new SmartIntTextBox();
		internal SmartIntTextBox SinCosSetup_10_SITB { get; } = new SmartIntTextBox();

		private readonly APISendWrapper _Invert = new APISendWrapper(true);

		public Direction() {
			InitializeComponent();

			CurrDirSITB.DataChangedEvent += (sitb) => { SetIsInverted(sitb, TBOX_CurrDir); };
			EncDirSITB.DataChangedEvent += (sitb) => { SetIsInverted(sitb, TBOX_EncDir); };
			SinCosSetup_10_SITB.DataChangedEvent += (sitb) => { SetIsInverted(sitb, TBOX_SinCosSetup_10); };

			BTN_InvertCurrDir.Click += (s, e) => { Invert(CurrDirSITB, "CurrDir"); };
			BTN_InvertEncDir.Click += (s, e) => { Invert(EncDirSITB, "EncDir"); };
			BTN_InvertSinCosSetup_10.Click += (s, e) => { Invert(SinCosSetup_10_SITB, "SinCosSetup[10]"); };

			EncTypeSITB.TextChanged += (s, e) => {
				bool isSinCos = EncTypeSITB.Value == 4;
				SP_EncDir.Visibility = isSinCos ? Visibility.Collapsed : Visibility.Visible;
				SP_SinCosSetup_10.Visibility = isSinCos ? Visibility.Visible : Visibility.Collapsed;
			};
		}

		private void SetIsInverted(SmartIntTextBox sitb, TextBox tbox) {
			// A value of -1 gives an empty box, 0 gives "Not Inverted", and any other value gives
			// "Inverted".
			tbox.Text = sitb.Value == -1 ? "" : sitb.Value == 0 ? "Not Inverted" : "Inverted";
		}

		private void Invert(SmartIntTextBox sitb, string key) {
			// Only 0 sends 1. Any other value sends 0, including -1 after Disconnect.
			int value = sitb.Value == 0 ? 1 : 0;
			_Invert.SendMessage(Axis, $"{key}={value}");
		}

		internal void Disconnect() {
			// Uses -1, the value the status boxes show as blank.
			CurrDirSITB.Value = EncDirSITB.Value = SinCosSetup_10_SITB.Value = -1;
		}
	}
}
