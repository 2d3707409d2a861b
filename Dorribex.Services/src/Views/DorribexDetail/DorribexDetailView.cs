/*
 * Shows one device's details. Bind subscribes to a single view model at a time and redraws the
 * eight info labels whenever that model raises PropertyChanged. The grid lists the model's
 * sessions through _bindingSourceSessions. Buttons and menu items hand the work to the controller
 * and pass ShowError as its error callback. The SYNC button's Tag records which action a click
 * performs; UpdateSyncButton rewrites that Tag from the controller's busy state, and the click
 * handler reads it back. A right-click stores the chosen row in _menuSession, and the three menu
 * handlers act on that stored session.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorribex.Services.Properties;
using Dorribex.Services.Views.Controls;
using Dorribex.Services.Views.DorribexList;

namespace Dorribex.Services.Views.DorribexDetail
{
    /// <summary>
    /// Shows one Dorribex: its information, a grid of its sessions with a right-click menu, the
    /// SYNC/CANCEL button and the ERASE and RESET commands.
    /// </summary>
    public class DorribexDetailView : BaseView
    {
        private DorribexDetailViewController _controller;
        /// <summary>
        /// Holds the model whose PropertyChanged this view is subscribed to, so Bind can
        /// unsubscribe it before it switches to another model.
        /// </summary>
        private DorribexViewModel _boundModel;
        /// <summary>
        /// This is set only in the right-click handler, just before the menu opens. The menu is not
        /// attached to the grid, so it never opens without this being set first.
        /// </summary>
        private SessionViewModel _menuSession;

        private IContainer components = null;
        private BufferedTableLayoutPanel _tableInfo;
        /// <summary>
        /// The order is fixed: serial, status, firmware, hardware, model, battery, default user,
        /// sessions. The captions in InitializeComponent and the array in RefreshDevice must keep
        /// the same order and the same length of eight.
        /// </summary>
        private Label[] _labelValues = new Label[8];
        private Button _buttonSync;
        private Button _buttonErase;
        private Button _buttonReset;
        private DataGridView _dataGridView;
        private DataGridViewTextBoxColumn _columnSyncInfo;
        private BindingSource _bindingSourceSessions;
        private ContextMenuStrip _contextMenuSession;

        /// <summary>
        /// Safe with no model: nothing is bound until the controller's Init.
        /// </summary>
        public DorribexDetailView(DorribexDetailViewController controller)
        {
            _controller = controller;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Detaches from the previously shown view model and shows vm, or an empty screen for null.
        /// </summary>
        public void Bind(DorribexViewModel vm)
        {
            ExecuteInvokeRequire(() =>
            {
                // Without this unsubscribe, a model that was shown earlier would keep redrawing
                // this view with its own values.
                if (_boundModel != null)
                {
                    _boundModel.PropertyChanged -= ModelPropertyChanged;
                }
                _boundModel = vm;
                if (vm != null)
                {
                    vm.PropertyChanged += ModelPropertyChanged;
                }
                // With a null model the grid gets an empty list, so it clears instead of keeping
                // the previous device's rows.
                _bindingSourceSessions.DataSource = vm != null ? vm.Sessions : new BindingList<SessionViewModel>();
                // The false argument means the columns are unchanged, and the grid simply rereads
                // every item.
                _bindingSourceSessions.ResetBindings(false);
                RefreshDevice();
            });
        }

        /// <summary>
        /// The view model posts its notifications to the UI context. The grid follows the sessions
        /// list through its own list events, a re-sort ending in a reset.
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ExecuteInvokeRequire(() => RefreshDevice());
        }

        private void RefreshDevice()
        {
            var vm = _boundModel;
            // With no model, this is an array of eight nulls, and each label then shows empty
            // text.
            string[] values = vm == null ? new string[_labelValues.Length] : new[]
            {
                vm.Serial, vm.Status, vm.Firmware, vm.Hardware,
                vm.Model, vm.BatteryLevel, vm.DefaultUser, vm.SessionsInfo
            };
            for (int i = 0; i < _labelValues.Length; i++)
            {
                _labelValues[i].Text = values[i];
            }
            // Erase and reset need the device on USB.
            _buttonErase.Enabled = _buttonReset.Enabled = vm != null && vm.Connected;
            // The button's state comes from the controller, not from vm, so it is recomputed on
            // every model change.
            UpdateSyncButton();
        }

        /// <summary>
        /// CANCEL while this device is syncing or storing, otherwise SYNC, enabled when it can sync.
        /// </summary>
        public void UpdateSyncButton()
        {
            ExecuteInvokeRequire(() =>
            {
                bool busy = _controller.IsSynchingOrStoring();
                _buttonSync.Tag = busy ? ButtonSyncAction.CancelSync : ButtonSyncAction.Sync;
                _buttonSync.Text = busy ? Resources.ButtonCancel : Resources.ButtonSync;
                // While busy, the button is always enabled so that CANCEL stays clickable. When
                // idle it follows CanSync, so an idle device that cannot sync gets a disabled SYNC
                // button.
                _buttonSync.Enabled = busy || _controller.CanSync();
            });
        }

        /// <summary>
        /// The log keeps the full exception, while the user sees only its message.
        /// </summary>
        private void ShowError(Exception ex)
        {
            Logger.ErrorFormat("Error in a device action. Exception : {0}", ex);
            ShowErrorMessage(ex.Message);
        }

        private void ButtonSyncClick(object sender, EventArgs e)
        {
            // The Tag is set in InitializeComponent and later only by UpdateSyncButton, so the
            // cast always finds a ButtonSyncAction.
            if ((ButtonSyncAction)_buttonSync.Tag == ButtonSyncAction.CancelSync)
            {
                _controller.CancelSync(ShowError);
            }
            else
            {
                _controller.Sync(ShowError);
            }
        }

        private void ButtonEraseClick(object sender, EventArgs e)
        {
            // Answering No does nothing, and the controller is not called.
            if (MessageBox.Show(Resources.EraseConfirm, Resources.EraseConfirmTitle, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                _controller.Erase(ShowError);
            }
        }

        private void ButtonResetClick(object sender, EventArgs e)
        {
            if (MessageBox.Show(Resources.ResetConfirm, Resources.ResetConfirmTitle, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                _controller.Reset(ShowError);
            }
        }

        /// <summary>
        /// Right-clicking a session row selects it and opens the session menu.
        /// </summary>
        private void DataGridViewCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A row index of -1 is the header row. The upper bound guards against the list
            // shrinking while the grid still shows the old rows.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.RowIndex < _bindingSourceSessions.Count)
            {
                _dataGridView.ClearSelection();
                _dataGridView.Rows[e.RowIndex].Selected = true;
                _menuSession = (SessionViewModel)_bindingSourceSessions[e.RowIndex];
                _contextMenuSession.Show(Cursor.Position);
            }
        }

        private void MenuSyncClick(object sender, EventArgs e)
        {
            // This acts on the session that was right-clicked, not on the grid's current
            // selection. The two agree only because the click handler also selects that row.
            _controller.SyncSession(_menuSession.Session, ShowError);
        }

        private void MenuForceSyncClick(object sender, EventArgs e)
        {
            _controller.ForceSyncSession(_menuSession.Session, ShowError);
        }

        private void MenuReDecodeClick(object sender, EventArgs e)
        {
            _controller.ReDecode(_menuSession.Session, ShowError);
        }

        /// <summary>
        /// The info column shows the session's SyncInfo when ShowSyncInfo is set. The row count is
        /// checked because a re-sort empties and refills the list without telling the grid.
        /// </summary>
        private void DataGridViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The SyncInfo column is built with an empty DataPropertyName, so this handler is its
            // only source of values.
            if (e.ColumnIndex == _columnSyncInfo.Index && e.RowIndex >= 0 && e.RowIndex < _bindingSourceSessions.Count)
            {
                var session = ((SessionViewModel)_bindingSourceSessions[e.RowIndex]).Session;
                // A null value leaves the cell blank, so sessions with ShowSyncInfo unset show
                // nothing in this column.
                e.Value = session.ShowSyncInfo ? session.SyncInfo : null;
            }
        }

        /// <summary>
        /// Builds a read-only text column that binds by property name. The grid's
        /// AutoGenerateColumns is off, so only the columns built here appear.
        /// </summary>
        private static DataGridViewTextBoxColumn Column(string property, string header, int width)
        {
            return new DataGridViewTextBoxColumn
            {
                DataPropertyName = property,
                HeaderText = header,
                Width = width,
                ReadOnly = true
            };
        }

        /// <summary>
        /// The info table places captions in columns 0 and 2 and values in columns 1 and 3, two
        /// pairs per row. For example, i = 5 (battery) puts its caption at column 2, row 2 and its
        /// value at column 3, row 2. A row style is added on each even i, giving four 24-pixel
        /// rows. The buttons sit at fixed left offsets, and index 2 (SYNC) is 147 pixels wide so it
        /// also fits the CANCEL text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this._tableInfo = new BufferedTableLayoutPanel(this.components);
            this._buttonSync = new Button();
            this._buttonErase = new Button();
            this._buttonReset = new Button();
            this._dataGridView = new DataGridView();
            this._bindingSourceSessions = new BindingSource(this.components);
            this._contextMenuSession = new ContextMenuStrip(this.components);
            ((ISupportInitialize)(this._dataGridView)).BeginInit();
            ((ISupportInitialize)(this._bindingSourceSessions)).BeginInit();
            this._tableInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonErase, _buttonReset, _buttonSync: top right, as the list's buttons
            // 
            Button[] buttons = { this._buttonErase, this._buttonReset, this._buttonSync };
            string[] texts = { Resources.ButtonErase, Resources.ButtonReset, Resources.ButtonSync };
            int[] lefts = { 341, 445, 549 };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Anchor = AnchorStyles.Top | AnchorStyles.Right;
                buttons[i].Font = new Font("Segoe UI", 8.25F);
                buttons[i].Location = new Point(lefts[i], 4);
                buttons[i].Size = new Size(i == 2 ? 147 : 100, 30);
                buttons[i].Text = texts[i];
                buttons[i].UseVisualStyleBackColor = true;
            }
            this._buttonErase.Name = "_buttonErase";
            this._buttonErase.Click += new EventHandler(this.ButtonEraseClick);
            this._buttonReset.Name = "_buttonReset";
            this._buttonReset.Click += new EventHandler(this.ButtonResetClick);
            this._buttonSync.Name = "_buttonSync";
            // Sync action by default
            this._buttonSync.Tag = ButtonSyncAction.Sync;
            this._buttonSync.Click += new EventHandler(this.ButtonSyncClick);
            // 
            // _tableInfo: caption and value pairs, two pairs a row
            // 
            this._tableInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._tableInfo.BackColor = Color.White;
            this._tableInfo.ColumnCount = 4;
            this._tableInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this._tableInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this._tableInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableInfo.RowCount = 4;
            string[] captions =
            {
                Resources.CaptionSerial, Resources.CaptionStatus, Resources.CaptionFirmware,
                Resources.CaptionHardware, Resources.CaptionModel, Resources.CaptionBattery,
                Resources.CaptionDefaultUser, Resources.CaptionSessions
            };
            for (int i = 0; i < captions.Length; i++)
            {
                if (i % 2 == 0)
                {
                    this._tableInfo.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
                }
                this._tableInfo.Controls.Add(new Label
                {
                    AutoSize = true,
                    Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                    Text = captions[i]
                }, (i % 2) * 2, i / 2);
                this._labelValues[i] = new Label { AutoSize = true, Font = new Font("Segoe UI", 9F) };
                this._tableInfo.Controls.Add(this._labelValues[i], (i % 2) * 2 + 1, i / 2);
            }
            this._tableInfo.Location = new Point(0, 41);
            this._tableInfo.Name = "_tableInfo";
            this._tableInfo.Size = new Size(700, 100);
            // 
            // _dataGridView: the sessions, newest first
            // 
            this._columnSyncInfo = Column("", Resources.ColumnSyncInfo, 200);
            this._columnSyncInfo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this._dataGridView.AllowUserToAddRows = false;
            this._dataGridView.AllowUserToDeleteRows = false;
            this._dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._dataGridView.AutoGenerateColumns = false;
            this._dataGridView.BackgroundColor = Color.White;
            this._dataGridView.Columns.AddRange(new DataGridViewColumn[] {
                Column("StartDate", Resources.ColumnStart, 140),
                Column("Duration", Resources.ColumnDuration, 150),
                Column("UserFullName", Resources.ColumnUser, 120),
                Column("SyncStatus", Resources.ColumnSyncStatus, 130),
                this._columnSyncInfo});
            this._dataGridView.DataSource = this._bindingSourceSessions;
            this._dataGridView.DefaultCellStyle.Font = new Font("Segoe UI", 9F);
            this._dataGridView.Location = new Point(0, 150);
            this._dataGridView.MultiSelect = false;
            this._dataGridView.Name = "_dataGridView";
            this._dataGridView.ReadOnly = true;
            this._dataGridView.RowHeadersVisible = false;
            this._dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._dataGridView.Size = new Size(700, 507);
            this._dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.DataGridViewCellFormatting);
            this._dataGridView.CellMouseClick += new DataGridViewCellMouseEventHandler(this.DataGridViewCellMouseClick);
            // 
            // _contextMenuSession
            // 
            this._contextMenuSession.Items.Add(Resources.MenuSync, null, new EventHandler(this.MenuSyncClick));
            this._contextMenuSession.Items.Add(Resources.MenuForceSync, null, new EventHandler(this.MenuForceSyncClick));
            this._contextMenuSession.Items.Add(Resources.MenuReDecode, null, new EventHandler(this.MenuReDecodeClick));
            this._contextMenuSession.Name = "_contextMenuSession";
            // 
            // DorribexDetailView
            // 
            this.BackColor = Color.Transparent;
            this.Controls.Add(this._buttonErase);
            this.Controls.Add(this._buttonReset);
            this.Controls.Add(this._buttonSync);
            this.Controls.Add(this._tableInfo);
            this.Controls.Add(this._dataGridView);
            this.Name = "DorribexDetailView";
            this.Size = new Size(700, 657);
            ((ISupportInitialize)(this._dataGridView)).EndInit();
            ((ISupportInitialize)(this._bindingSourceSessions)).EndInit();
            this._tableInfo.ResumeLayout(false);
            this._tableInfo.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
