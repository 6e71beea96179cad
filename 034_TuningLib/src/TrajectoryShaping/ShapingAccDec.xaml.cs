/*
 * Edits the acceleration and deceleration shaping table of one axis and keeps it in step with the
 * controller through a DataControlsSync. Connect rebuilds the command list from the controller's
 * message data: it sizes the grid to the AccShapeDist array and binds the two cells of each row to
 * the matching AccShapeDist and AccShapeFact entries. RefreshAll uploads values into the controls
 * and ApplyAll downloads values from them. IsDataChanged becomes true when a control is edited and
 * false after an upload, a download or Disconnect, and errors from both services are raised again
 * through ErrorEvent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using MotionLib;
using QualaTix;
using PCSuiteControls;

namespace TuningLib.TrajectoryShaping
{
    public partial class ShapingAccDec : ISnapshotPage
    {
        private readonly DataControlsSync _DataControlsSync;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        public string Axis { get; set; }
        public bool IsDataChanged { get; private set; }

        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();

        public ShapingAccDec()
        {
            InitializeComponent();

            // This uses the same tool name as ShapingInput, and the callback marks the page as
            // changed whenever a synced control is edited.
            _DataControlsSync = new DataControlsSync(ShapingInput.ToolNameL, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(sender, args);

            _MotionGeneralServices.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(sender, args);
        }

        public void Connect(string axis)
        {
            Axis = axis;
            InitCommandList();
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            _DataControlsSync.StartDownloading(Axis);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }


        private void InitCommandList()
        {
            // The list is cleared first because Connect may run more than once, and without this
            // it would collect duplicate entries on every call.
            _Commands.Clear();
            _Commands.Add(new MsgToControlArgs("AccShapeOn", CBOX_AccDecShaping));

            // If the controller's message set has no AccShapeDist entry, the grid is emptied and
            // the method returns before InitCommands, leaving only AccShapeOn in the list.
            if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("AccShapeDist".ToUpper()))
            {
                AccDecTable.CreateTable(new List<GridTable.ColumnData>(),
                    new GridTable.RowsData(),
                    true);

                return;
            }

            var msgData = CommAPIWrapper.MessagesContainer.MnemonicToData["AccShapeDist".ToUpper()];
            var rowsData = new GridTable.RowsData();
            // There is one row per array index, starting at 1; for example, MaxArrayIndex 4 gives
            // rows [1] to [4].
            for (var i = 1; i <= msgData.MaxArrayIndex; i++)
                rowsData.Headers.Add($"[{i}]");

            var columns = new List<GridTable.ColumnData>
            {
                new GridTable.ColumnData{ Header = "Distance to target [user-units]", Width = 190,},
                new GridTable.ColumnData{ Header = "Acc./Dec. Factor", Width = 190, IsFloat = true, NumOfDecDigits = 7}
            };

            AccDecTable.CreateTable(columns,
                                    rowsData,
                                    true);

            const double MAX_ACC_DEC_FACTOR = 65536;
            var accDecFactor = new MsgToControlArgs.ScalingFactor(MAX_ACC_DEC_FACTOR, "F07");

            // TableData is indexed by column and then by row, and row j maps to array index j+1,
            // so row 0 binds AccShapeDist[1] and AccShapeFact[1].
            for (var j = 0; j < AccDecTable.TableData[0].Count; j++)
            {
                AccDecTable.TableData[0][j].ToolTip = "Defines a distance to the final target";
                _Commands.Add(new MsgToControlArgs($"AccShapeDist[{j + 1}]", AccDecTable.TableData[0][j]));

                AccDecTable.TableData[1][j].ToolTip = "Defines the factor to apply on acceleration and deceleration at the distance defined in the left";
                // Only the factor cells carry the scaling factor, and its F07 format matches the
                // seven decimal digits of that column.
                _Commands.Add(new MsgToControlArgs($"AccShapeFact[{j + 1}]", AccDecTable.TableData[1][j])
                {
                    Factor = accDecFactor
                });
            }

            // The list is handed over last, so the sync receives the cells of every row.
            _DataControlsSync.InitCommands(_Commands);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs args)
        {
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(sender, args);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs args)
        {
            IsDataChanged = false;
            DownloadEndedEvent?.Invoke(sender, args);
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOff(Axis);
        }
    }

}
