using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Dorribex.Services.Views.DorribexList
{
    public class DorribexListView : BaseView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
             }
           
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this._bindingSourceDevices = new System.Windows.Forms.BindingSource(this.components);
            this._panelContainer = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._loadingCircle = new MRG.Controls.UI.LoadingCircle();
            this._dataGridView = new System.Windows.Forms.DataGridView();
            this.StatusColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.serialDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.devicePropertiesDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sessionsInfoDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PingColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.nextColumnDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._buttonAssign = new System.Windows.Forms.Button();
            this._buttonSync = new System.Windows.Forms.Button();
            this._buttonBack = new System.Windows.Forms.Button();
            this._panelNoHx = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceDevices)).BeginInit();
            this._panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // _bindingSourceDevices
            // 
            this._bindingSourceDevices.DataSource = typeof(DorribexViewModel);
            // 
            // _panelContainer
            // 
            this._panelContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._panelContainer.Controls.Add(this._loadingCircle);
            this._panelContainer.Controls.Add(this._dataGridView);
            this._panelContainer.Controls.Add(this._buttonAssign);
            this._panelContainer.Controls.Add(this._buttonSync);
            this._panelContainer.Location = new System.Drawing.Point(49, 0);
            this._panelContainer.Margin = new System.Windows.Forms.Padding(4);
            this._panelContainer.Name = "_panelContainer";
            this._panelContainer.Size = new System.Drawing.Size(700, 657);
            this._panelContainer.TabIndex = 6;
            // 
            // _loadingCircle
            // 
            this._loadingCircle.Active = false;
            this._loadingCircle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._loadingCircle.BackColor = System.Drawing.Color.Transparent;
            this._loadingCircle.Color = System.Drawing.Color.DarkGray;
            this._loadingCircle.InnerCircleRadius = 8;
            this._loadingCircle.Location = new System.Drawing.Point(381, -13);
            this._loadingCircle.Margin = new System.Windows.Forms.Padding(4);
            this._loadingCircle.Name = "_loadingCircle";
            this._loadingCircle.NumberSpoke = 24;
            this._loadingCircle.OuterCircleRadius = 9;
            this._loadingCircle.RotationSpeed = 100;
            this._loadingCircle.Size = new System.Drawing.Size(30, 28);
            this._loadingCircle.SpokeThickness = 4;
            this._loadingCircle.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            this._loadingCircle.TabIndex = 15;
            this._loadingCircle.Visible = false;
            // 
            // _dataGridView
            // 
            this._dataGridView.AllowUserToAddRows = false;
            this._dataGridView.AllowUserToDeleteRows = false;
            this._dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dataGridView.AutoGenerateColumns = false;
            this._dataGridView.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView.ColumnHeadersVisible = false;
            this._dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.StatusColor,
            this.serialDataGridViewTextBoxColumn,
            this.devicePropertiesDataGridViewTextBoxColumn,
            this.sessionsInfoDataGridViewTextBoxColumn,
            this.PingColumn,
            this.nextColumnDataGridViewTextBoxColumn});
            this._dataGridView.DataSource = this._bindingSourceDevices;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this._dataGridView.GridColor = System.Drawing.Color.White;
            this._dataGridView.Location = new System.Drawing.Point(0, 41);
            this._dataGridView.Margin = new System.Windows.Forms.Padding(4);
            this._dataGridView.MultiSelect = false;
            this._dataGridView.Name = "_dataGridView";
            this._dataGridView.ReadOnly = true;
            this._dataGridView.RowHeadersVisible = false;
            this._dataGridView.RowHeadersWidth = 20;
            this._dataGridView.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this._dataGridView.RowTemplate.Height = 60;
            this._dataGridView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this._dataGridView.Size = new System.Drawing.Size(700, 617);
            this._dataGridView.TabIndex = 7;
            this._dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCellClick);
            this._dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCellDoubleClick);
            this._dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridViewCellFormatting);
            this._dataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this._dataGridView_CellPainting);
            this._dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.DataGridViewCellValidating);
            // 
            // StatusColor
            // 
            this.StatusColor.DataPropertyName = "SessionsInfo";
            this.StatusColor.HeaderText = "StatusColor";
            this.StatusColor.Name = "StatusColor";
            this.StatusColor.ReadOnly = true;
            this.StatusColor.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.StatusColor.Width = 12;
            // 
            // serialDataGridViewTextBoxColumn
            // 
            this.serialDataGridViewTextBoxColumn.DataPropertyName = "Status";
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.serialDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.serialDataGridViewTextBoxColumn.HeaderText = "Serial";
            this.serialDataGridViewTextBoxColumn.Name = "serialDataGridViewTextBoxColumn";
            this.serialDataGridViewTextBoxColumn.ReadOnly = true;
            this.serialDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.serialDataGridViewTextBoxColumn.Width = 165;
            // 
            // devicePropertiesDataGridViewTextBoxColumn
            // 
            this.devicePropertiesDataGridViewTextBoxColumn.DataPropertyName = "BatteryLevel";
            this.devicePropertiesDataGridViewTextBoxColumn.HeaderText = "Properties";
            this.devicePropertiesDataGridViewTextBoxColumn.Name = "devicePropertiesDataGridViewTextBoxColumn";
            this.devicePropertiesDataGridViewTextBoxColumn.ReadOnly = true;
            this.devicePropertiesDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.devicePropertiesDataGridViewTextBoxColumn.Width = 210;
            // 
            // sessionsInfoDataGridViewTextBoxColumn
            // 
            this.sessionsInfoDataGridViewTextBoxColumn.DataPropertyName = "SessionsInfo";
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.sessionsInfoDataGridViewTextBoxColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.sessionsInfoDataGridViewTextBoxColumn.HeaderText = "Sessions";
            this.sessionsInfoDataGridViewTextBoxColumn.Name = "sessionsInfoDataGridViewTextBoxColumn";
            this.sessionsInfoDataGridViewTextBoxColumn.ReadOnly = true;
            this.sessionsInfoDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.sessionsInfoDataGridViewTextBoxColumn.Width = 75;
            // 
            // PingColumn
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            this.PingColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.PingColumn.HeaderText = "Ping";
            this.PingColumn.Name = "PingColumn";
            this.PingColumn.ReadOnly = true;
            this.PingColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.PingColumn.Text = "PING";
            this.PingColumn.ToolTipText = "PING";
            this.PingColumn.UseColumnTextForButtonValue = true;
            this.PingColumn.Width = 70;
            // 
            // nextColumnDataGridViewTextBoxColumn
            // 
            this.nextColumnDataGridViewTextBoxColumn.HeaderText = "NextColumn";
            this.nextColumnDataGridViewTextBoxColumn.Name = "nextColumnDataGridViewTextBoxColumn";
            this.nextColumnDataGridViewTextBoxColumn.ReadOnly = true;
            this.nextColumnDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.nextColumnDataGridViewTextBoxColumn.Width = 40;
            // 
            // _buttonAssign
            // 
            this._buttonAssign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonAssign.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this._buttonAssign.ForeColor = System.Drawing.SystemColors.ControlText;
            this._buttonAssign.Location = new System.Drawing.Point(399, 4);
            this._buttonAssign.Margin = new System.Windows.Forms.Padding(4);
            this._buttonAssign.Name = "_buttonAssign";
            this._buttonAssign.Size = new System.Drawing.Size(147, 30);
            this._buttonAssign.TabIndex = 6;
            this._buttonAssign.Text = "ASSIGN";
            this._buttonAssign.UseVisualStyleBackColor = true;
            this._buttonAssign.Click += new System.EventHandler(this.ButtonAssignClick);
            // 
            // _buttonSync
            // 
            this._buttonSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonSync.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this._buttonSync.ForeColor = System.Drawing.SystemColors.ControlText;
            this._buttonSync.Location = new System.Drawing.Point(553, 4);
            this._buttonSync.Margin = new System.Windows.Forms.Padding(4);
            this._buttonSync.Name = "_buttonSync";
            this._buttonSync.Size = new System.Drawing.Size(147, 30);
            this._buttonSync.TabIndex = 6;
            this._buttonSync.Text = "SYNC";
            this._buttonSync.UseVisualStyleBackColor = true;
            this._buttonSync.Click += new System.EventHandler(this.ButtonSyncClick);
            // 
            // _buttonBack
            // 
            this._buttonBack.BackgroundImage = global::Dorribex.Services.Properties.Resources.back;
            this._buttonBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._buttonBack.FlatAppearance.BorderSize = 0;
            this._buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonBack.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this._buttonBack.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this._buttonBack.Location = new System.Drawing.Point(5, 0);
            this._buttonBack.Margin = new System.Windows.Forms.Padding(4);
            this._buttonBack.Name = "_buttonBack";
            this._buttonBack.Size = new System.Drawing.Size(48, 48);
            this._buttonBack.TabIndex = 8;
            this._buttonBack.UseVisualStyleBackColor = true;
            this._buttonBack.Click += new System.EventHandler(this.ButtonBackClick);
            // 
            // _panelNoHx
            // 
            this._panelNoHx.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._panelNoHx.Location = new System.Drawing.Point(0, 0);
            this._panelNoHx.Margin = new System.Windows.Forms.Padding(4);
            this._panelNoHx.Name = "_panelNoHx";
            this._panelNoHx.Size = new System.Drawing.Size(749, 668);
            this._panelNoHx.TabIndex = 9;
            this._panelNoHx.Visible = false;
            // 
            // DorribexListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._panelNoHx);
            this.Controls.Add(this._panelContainer);
            this.Controls.Add(this._buttonBack);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DorribexListView";
            this.Padding = new System.Windows.Forms.Padding(11, 10, 11, 10);
            this.Size = new System.Drawing.Size(797, 695);
            this.Load += new System.EventHandler(this.DorribexListViewLoad);
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceDevices)).EndInit();
            this._panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.BindingList<DorribexViewModel> MyModel { get { return (System.ComponentModel.BindingList<DorribexViewModel>)Model; } }
        System.Drawing.Color hxColor = System.Drawing.Color.FromArgb(49, 144, 206);
        System.Drawing.Color error = System.Drawing.Color.FromArgb(185, 74, 72);
        System.Drawing.Color synced = System.Drawing.Color.FromArgb(27, 161, 96);
        System.Drawing.Color clickedColor = System.Drawing.Color.FromArgb(237, 249, 255);

        //Form controls
        private DorribexListViewController _controller;
        private System.Windows.Forms.BindingSource _bindingSourceDevices;
        private Dorribex.Services.Views.Controls.BufferedPanel _panelContainer;
        private System.Windows.Forms.Button _buttonSync;
        private System.Windows.Forms.Button _buttonAssign;
        private System.Windows.Forms.Button _buttonBack;
        private System.Windows.Forms.DataGridView _dataGridView;
        private System.Windows.Forms.Panel _panelNoHx;
        private System.Windows.Forms.DataGridViewTextBoxColumn Next;
        private System.Windows.Forms.DataGridViewTextBoxColumn StatusColor;
        private System.Windows.Forms.DataGridViewTextBoxColumn serialDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn devicePropertiesDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn sessionsInfoDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn PingColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nextColumnDataGridViewTextBoxColumn;
        private MRG.Controls.UI.LoadingCircle _loadingCircle;

        //Constructors
        /// <summary>
        /// Class Constructors
        /// </summary>
        public DorribexListView(DorribexListViewController controller)
        {
            _controller = controller;
            InitializeComponent();
            // Sync action by default
            _buttonSync.Tag = Dorribex.Services.Views.DorribexDetail.ButtonSyncAction.Sync;
        }

        //UI Events handler
        /// <summary>
        /// Triggered when the view loads to show the list.
        /// </summary>
        private void DorribexListViewLoad(object sender, EventArgs e)
        {
            ShowList();
        }

        /// <summary>
        /// Triggered when double click a cell in the grid view
        /// Show the detail of the selected Dorribex.
        /// </summary>
        private void DataGridViewCellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (_bindingSourceDevices.Current != null)
            {
                DorribexViewModel currentDorribex = (DorribexViewModel)_bindingSourceDevices.Current;
                if (!currentDorribex.Device.IsInBSL)
                    ShowDetail(currentDorribex);
            }
        } 

        /// <summary>
        /// Triggered when a cell have been clicked to color the row with blue 
        /// and ping the device when the ping column is clicked
       /// </summary>
        private void DataGridViewCellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1)
            {
                if (_dataGridView.Columns[e.ColumnIndex] == PingColumn)
                {
                    DorribexViewModel deviceToPing = (DorribexViewModel)_dataGridView.Rows[e.RowIndex].DataBoundItem;
                    // Ping device 
                    try
                    {
                        _controller.Ping(deviceToPing.Device);
                    }
                    catch (Exception ex)
                    {
                        ShowErrorMessage(Dorribex.Services.Properties.Resources.PingError + " Error: " + ex.Message);
                    }
                }

                // Go through every row in the datagridview and set it back to white
                foreach (DataGridViewRow item in _dataGridView.Rows)
                {
                    DataGridViewCellStyle rowCellStyle = new DataGridViewCellStyle();
                    rowCellStyle.BackColor = System.Drawing.Color.White;

                    for (int i = serialDataGridViewTextBoxColumn.Index; i <= nextColumnDataGridViewTextBoxColumn.Index ; i++)
                    {
                        item.Cells[i].Style = rowCellStyle;
                    }
                }
               

                // Set the current selected row to clickedColor
                _dataGridView.BackgroundColor = System.Drawing.Color.White;
                DataGridViewCellStyle style = new DataGridViewCellStyle();
                style.BackColor = clickedColor;

                for (int i = serialDataGridViewTextBoxColumn.Index; i <= nextColumnDataGridViewTextBoxColumn.Index; i++)
                {
                    _dataGridView.Rows[e.RowIndex].Cells[i].Style = style;
                }

            } 
        }

        /// <summary>
        /// Triggered when a cellformatting event occures to determine the color of the column for the syncing status
        /// </summary>
        private void DataGridViewCellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == StatusColor.Index)
            {
                DorribexViewModel rowData = (DorribexViewModel)_dataGridView.Rows[e.RowIndex].DataBoundItem;

                if (rowData.Device.FetchStatus == Core.Model.ESessionDataFetchInfoStatus.FetchError)
                {
                    e.CellStyle.BackColor = System.Drawing.Color.White;
                    e.CellStyle.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    var count = 0;
                    foreach (var item in rowData.Sessions)
                    {
                        var sessionFetched = item.Session;
                        if (sessionFetched.SyncStatus == Core.Model.ESessionSyncStatus.Completed 
                            || sessionFetched.SyncStatus == Core.Model.ESessionSyncStatus.ServerDeleted 
                            || sessionFetched.SyncStatus == Core.Model.ESessionSyncStatus.ServerError 
                            || sessionFetched.SyncStatus == Core.Model.ESessionSyncStatus.ServerOverlap)
                        {
                            count++;
                        }
                    }

                    if (count == rowData.Sessions.Count)
                    {
                        e.CellStyle.BackColor = synced;
                        e.CellStyle.ForeColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        e.CellStyle.BackColor = System.Drawing.Color.LightGray;
                        e.CellStyle.ForeColor = System.Drawing.Color.Black;
                    }
                }  
            }  
        }

        /// <summary>
        /// Triggered when the Sync button is clicked in listview
        /// </summary>
        private void ButtonSyncClick(object sender, EventArgs e)
        {
            if ((Dorribex.Services.Views.DorribexDetail.ButtonSyncAction)_buttonSync.Tag == Dorribex.Services.Views.DorribexDetail.ButtonSyncAction.CancelSync)
            {
                _controller.Cancel();
            }
            else
            { 
                if (_controller.SessionsAreAllSynced())
                {
                    MessageBox.Show("Sessions are already synced.");
                }
                else if (!_controller.CanSyncOne())
                {
                    MessageBox.Show("Please connect the device you wish to transfer it's sessions.");
                }
                else
                {
                    _controller.SyncAll();
                }
            }

            ToggleSyncButton();
        }

        /// <summary>
        /// Triggered when the Assign button is clicked in list view
        /// </summary>
        private void ButtonAssignClick(object sender, EventArgs e)
        {
            ShowAssign();
        }

        /// <summary>
        /// Triggered when the back button is pressed in list view
        /// </summary>
        private void ButtonBackClick(object sender, EventArgs e)
        {
            ShowList();
        }

        /// <summary>
        /// Triggered when we load the data in the grid to determine if it is valid or in an error state
        /// </summary>
        private void DataGridViewCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DorribexViewModel rowData = (DorribexViewModel)_dataGridView.Rows[e.RowIndex].DataBoundItem;

            if (rowData.Device.FetchStatus == Core.Model.ESessionDataFetchInfoStatus.FetchError)
            {
                e.Cancel = false;
            }
        }


        //Custom methods
        /// <summary>
        /// Call asynchronously when the Model is updated in order to refresh binding list data, handle detail or assign page state and hide loading circle
        /// </summary>
        public override void OnModelUpdated()
        {
            ExecuteInvokeRequire(() =>
            {
                RefreshBindings();

            });
        }

        private void RefreshBindings()
        {
            if (Model != null)
            {
                _bindingSourceDevices.DataSource = Model;
                _bindingSourceDevices.ResetBindings(false);

                if (IsCurrentShowingDetail())
                {
                    var currentDetail = (DorribexViewModel)_controller.DetailController.View.Model;
                    var currentShowingSerial = currentDetail.Serial;
                  
                    var hexoForDetail = MyModel.ToList().Find(m => m.Serial == currentShowingSerial);

                    // Detailcontroller is waiting for dorribex to be connected to avoid issues with updating the model with potential empty serials.
                    // A device no longer in the list counts as not connected.
                    if (!(_controller.DetailController.HaveToWaitToReconnect && (hexoForDetail == null || !hexoForDetail.Connected)))
                    {
                        ShowDetail(hexoForDetail);
                    }

                }
                else if (IsCurrentlyShowingAssign())
                {
                    ShowAssign();
                }
                else 
                {
                    if (MyModel.Count == 1)
                    {
                        var device = MyModel[0];
                        if (!device.Device.IsInBSL)
                        {
                            ShowDetail(MyModel[0]);
                        }
                        else
                            ShowList();
                    }
                    else
                        ShowList();
                }
            }
       
            else
            {
                _bindingSourceDevices.DataSource = new System.ComponentModel.BindingList<DorribexViewModel>();
                _bindingSourceDevices.ResetBindings(false);

                ShowList();

            }
            //Stop sync animation if in progress
            HideLoadingCircle();
        }

        /// <summary>
        /// Show the view that list all the Dorribexs connected
        /// </summary>
        public void ShowList()
        {
            ExecuteInvokeRequire(() =>
            {
                _panelNoHx.Visible = false;
                _panelContainer.Controls.Remove(_controller.DetailController.View);
                _panelContainer.Controls.Remove(_controller.AssignController.View);
                _controller.DetailController.Uninit();
                _controller.AssignController.Uninit();

                if (!_panelContainer.Controls.Contains(_dataGridView))
                {
                    _panelContainer.Controls.Add(_dataGridView);
                }
                _buttonBack.Visible = false;
                _dataGridView.Visible = true;
                _buttonSync.Visible = true;
                _buttonAssign.Visible = true;

                ToggleSyncButton();
            });
        }

        public void ShowNoDorribex()
        {
            ExecuteInvokeRequire(() =>
            {
                _panelNoHx.Visible = true;
                _controller.NoHxController.DisplayViewInContainer(_panelNoHx);
            });
        }

        public void ShowLoadingCircle()
        {
            _loadingCircle.Visible = true;
            _loadingCircle.Active = true;

        }

        public void HideLoadingCircle()
        {
            _loadingCircle.Visible = false;
            _loadingCircle.Active = false;
        }

        /// <summary>
        /// Show the detail view of a Dorribex
        /// </summary>
        public void ShowDetail(DorribexViewModel device)
        {
            ExecuteInvokeRequire(() =>
            {
                _panelNoHx.Visible = false;
                _buttonBack.Visible = true;
                _dataGridView.Visible = false;
                _buttonSync.Visible = false;
                _buttonAssign.Visible = false;

                _controller.DetailController.DisplayViewInContainer(_panelContainer);
                _controller.DetailController.Init(device);

            });
        }

        public void ShowAssign()
        {
            ExecuteInvokeRequire(() =>
            {
                _panelNoHx.Visible = false;
                _buttonBack.Visible = true;
                _dataGridView.Visible = false;
                _buttonSync.Visible = false;
                _buttonAssign.Visible = false;

                _controller.AssignController.DisplayViewInContainer(_panelContainer);
                _controller.AssignController.Init();
            });
        }

        /// <summary>
        /// Determine if we are currently showing the detail view
        /// </summary>
        public bool IsCurrentShowingDetail()
        {
            if (this.InvokeRequired)
            {
                bool currentlyShowingDetail = false;
                this.Invoke(new Action(() => 
                {
                    currentlyShowingDetail = _panelContainer.Controls.Contains(_controller.DetailController.View);
                }));
                return currentlyShowingDetail;
            }
            else
            {
                return _panelContainer.Controls.Contains(_controller.DetailController.View);
            }
        }


        public bool IsCurrentlyShowingAssign()
        {
            if (this.InvokeRequired)
            {
                bool currentlyShowingAssign = false;
                this.Invoke(new Action(() =>
                {
                    currentlyShowingAssign = _panelContainer.Controls.Contains(_controller.AssignController.View);
                }));
                return currentlyShowingAssign;
            }
            else
            {
                return _panelContainer.Controls.Contains(_controller.AssignController.View);
            }
        }

        public void ToggleSyncButton()
        {
            ExecuteInvokeRequire(() =>
             {
                 if (MyModel == null)
                 {
                     _buttonSync.Enabled = false;
                 }
                 else if (MyModel.Count == 0)
                 {
                     _buttonSync.Enabled = false;
                     _buttonSync.Text = "SYNC";
                 }
                 else
                 {
                     _buttonSync.Enabled = true;

                     if (_controller.IsStoring() || _controller.IsSynching())
                     {
                         _buttonSync.Text = "CANCEL";
                         _buttonSync.Tag = Dorribex.Services.Views.DorribexDetail.ButtonSyncAction.CancelSync;
                     }
                     else
                     {
                         _buttonSync.Text = "SYNC";
                         _buttonSync.Tag = Dorribex.Services.Views.DorribexDetail.ButtonSyncAction.Sync;
                     }
                 }
             });
        }

        /// <summary>
        /// Paint the datagridview with custom value
        /// </summary>
        private void _dataGridView_CellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
        {
            using (Brush gridBrush = new SolidBrush(System.Drawing.Color.LightGray), backColorBrush = new SolidBrush(e.CellStyle.BackColor))
            {
                using (Pen gridLinePen = new Pen(gridBrush))
                {

                    e.Graphics.FillRectangle(backColorBrush, e.CellBounds);
                    e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);

                    // If any information in cellValue continue to draw 
                    if (e.Value != null)
                    {
                        // Dorribex serial and sync status
                        if (e.ColumnIndex == serialDataGridViewTextBoxColumn.Index)
                        {
                            DorribexViewModel rowData = (DorribexViewModel)_dataGridView.Rows[e.RowIndex].DataBoundItem;
                            e.Graphics.DrawString(rowData.Serial, e.CellStyle.Font, Brushes.Black, e.CellBounds.X + 10, (e.CellBounds.Height / 2 + e.CellBounds.Y) - 21, StringFormat.GenericDefault);

                            using (System.Drawing.Font font = new System.Drawing.Font("Segoe UI", 10, System.Drawing.FontStyle.Italic))
                            {
                                if (rowData.Connected)
                                {
                                    using (Brush syncedBrush = new SolidBrush(synced))
                                        e.Graphics.DrawString(rowData.Status, font, syncedBrush, e.CellBounds.X + 81, e.CellBounds.Height / 2 + e.CellBounds.Y + 2, StringFormat.GenericDefault);
                                }
                                else
                                {
                                    e.Graphics.DrawString(rowData.Status, font, Brushes.Red, e.CellBounds.X + 69, e.CellBounds.Height / 2 + e.CellBounds.Y + 2, StringFormat.GenericDefault);

                                }
                            }
                            e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1, e.CellBounds.Top + 10, e.CellBounds.Right - 1, e.CellBounds.Bottom - 10);
                        }
                        // Battery level and Default user
                        else if (e.ColumnIndex == devicePropertiesDataGridViewTextBoxColumn.Index)
                        {
                            DorribexViewModel rowData = (DorribexViewModel)_dataGridView.Rows[e.RowIndex].DataBoundItem;

                            // Battery (each resource read is a new bitmap, so it is disposed too)
                            using (Bitmap battery = global::Dorribex.Services.Properties.Resources.battery)
                            using (Bitmap bm = new Bitmap(battery))
                            using (Bitmap bm2 = new Bitmap(bm, new System.Drawing.Size(bm.Width - 5, bm.Height - 5)))
                            {
                                System.Drawing.Image resizedImg = bm2;
                                e.Graphics.DrawImage(resizedImg, new System.Drawing.Point(e.CellBounds.X + 10, ((e.CellBounds.Height / 4) - (resizedImg.Height / 4)) + e.CellBounds.Y - 8));
                                e.Graphics.DrawString(rowData.BatteryLevel, e.CellStyle.Font, Brushes.Black, e.CellBounds.X + 50, (e.CellBounds.Height / 2 + e.CellBounds.Y) - 19, StringFormat.GenericDefault);
                            }

                            // Default user
                            using (Bitmap account = global::Dorribex.Services.Properties.Resources.account_grey)
                            using (Bitmap bm3 = new Bitmap(account))
                            using (Bitmap bm4 = new Bitmap(bm3, new System.Drawing.Size(bm3.Width - 10, bm3.Height - 10)))
                            {
                                System.Drawing.Image resizedAccount = bm4;
                                e.Graphics.DrawImage(resizedAccount, new System.Drawing.Point(e.CellBounds.X + 14, ((e.CellBounds.Height / 4) - (resizedAccount.Height / 4)) + e.CellBounds.Y + 17)); 
                                e.Graphics.DrawString(rowData.DefaultUser, e.CellStyle.Font, Brushes.Black, e.CellBounds.X + 50, (e.CellBounds.Height / 2 + e.CellBounds.Y) + 3, StringFormat.GenericDefault);
                            }
                        }
                        // Current unit sessions information
                        else if (e.ColumnIndex == sessionsInfoDataGridViewTextBoxColumn.Index)
                        {
                            e.Graphics.DrawString((string)e.Value, e.CellStyle.Font, Brushes.Black, e.CellBounds.X + 10, (e.CellBounds.Height / 2 + e.CellBounds.Y) - 21, StringFormat.GenericDefault);
                            e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1, e.CellBounds.Top + 10, e.CellBounds.Right - 1, e.CellBounds.Bottom - 10);
                        }
                        // Ping
                        else if (e.ColumnIndex == PingColumn.Index)
                        {
                            using (Bitmap ping = global::Dorribex.Services.Properties.Resources.PING)
                            using (Bitmap bm = new Bitmap(ping))
                            {
                                System.Drawing.Image resizedImg = bm;
                                e.Graphics.DrawImage(resizedImg, new System.Drawing.Point(e.CellBounds.X + 17, ((e.CellBounds.Height / 4) - (resizedImg.Height / 4)) + e.CellBounds.Y + 7));
                            }
                            e.Graphics.DrawString((string)e.Value, e.CellStyle.Font, Brushes.Black, e.CellBounds.X + 26, (e.CellBounds.Height / 2 + e.CellBounds.Y) - 8, StringFormat.GenericDefault);
                        }

                    }

                    // Next icon
                    if (e.ColumnIndex == nextColumnDataGridViewTextBoxColumn.Index)
                    {
                        using (Bitmap next = global::Dorribex.Services.Properties.Resources.next)
                        using (Bitmap bm3 = new Bitmap(next))
                        using (Bitmap bm4 = new Bitmap(bm3, new System.Drawing.Size(bm3.Width, bm3.Height)))
                        {
                            System.Drawing.Image nextIcon = bm4;
                            e.Graphics.DrawImage(nextIcon, new System.Drawing.Point(e.CellBounds.X + 5, ((e.CellBounds.Height / 4) - (nextIcon.Height / 4)) + e.CellBounds.Y + 10));
                        }
                    }

                    e.Handled = true;
                }
            }
        }
    }
}
