/*
 * A WinForms user control that lets the user pick a device for an athlete by dragging. A
 * controller drives it: it calls NotifyDevicesLoaded and the two team-loading callbacks, and the
 * view calls back into the controller through LoadTeams and AssignUser. Both sides share the view
 * model exposed as MyModel. Its Devices list feeds the left grid, and its Teams list feeds the
 * combo box. ApplyFilter rebuilds the athlete list from the selected team and the search text
 * whenever either of them changes. Both grids draw their own cells, with an icon and text, and
 * highlight the last clicked cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dorribex.Services.Controllers.Assign;
using Dorribex.Services.Views.Common;
using Dorribex.Services.Views.Controls;

namespace Dorribex.Services.Views.Assign
{
    /// <summary>
    /// Lists connected devices on the left and the selected team's athletes on the right. Dropping
    /// an athlete row onto a device row asks the controller to make that athlete the device's
    /// default user.
    /// </summary>
    public class AssignView : BaseView
    {
        /// <summary>
        /// Set once in the constructor. The view uses it only to start team loading and to request
        /// an assignment.
        /// </summary>
        private AssignViewController _controller;

        private BufferedPanel _panelAssignTitle;
        private Label _labelAssign;
        private BufferedPanel _panelLine;
        private BufferedTableLayoutPanel _bufferedTableLayoutPanel;
        private BufferedPanel _bufferedPanelDevices;
        private BufferedPanel _bufferedPanelAthletes;
        private Label _labelConnectedDevices;
        private Label _labelAthletes;
        private Button _buttonRefresh;
        private DataGridView _dataGridViewDevices;
        private BindingSource _bindingSourceDevices;
        private DataGridView _dataGridViewAthtletes;
        private BindingSource _bindingSourceAthletes;
        private TextBox _textBoxSearch;
        private ComboBox _comboBoxTeams;
        private Label _labelTeams;
        private Label _labelSearch;
        private Button _buttonSearch;
        private BindingSource _bindingSourceTeams;
        /// <summary>
        /// Spinner over the athletes panel, shown only while teams load. _loadingCircleAssign plays
        /// the same role over the devices panel while an assignment is pending.
        /// </summary>
        private MRG.Controls.UI.LoadingCircle _loadingCircle;
        private DataGridViewTextBoxColumn fullNameDataGridViewTextBoxColumn;
        private MRG.Controls.UI.LoadingCircle _loadingCircleAssign;
        /// <summary>
        /// Despite its name, this column binds DefaultUser. It is the only column of the devices
        /// grid and fills the grid's width.
        /// </summary>
        private DataGridViewTextBoxColumn synchronizationContextDataGridViewTextBoxColumn;

        /// <summary>
        /// The base Model must be an AssignViewModel, or this cast throws InvalidCastException.
        /// </summary>
        private AssignViewModel MyModel
        {
            get
            {
                return (AssignViewModel)Model;
            }
        }

        /// <summary>
        /// Back color of the highlighted cell in both grids. The painting handlers fill each cell
        /// with CellStyle.BackColor, so this color reaches the screen through them.
        /// </summary>
        private Color clickedColor = Color.FromArgb(237, 249, 255);

        /// <summary>
        /// Owns the binding sources and buffered panels created with it in InitializeComponent.
        /// Dispose releases it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Model is not set here. MyModel reads it from the base class, so it must be assigned
        /// before any controller callback or event handler below runs.
        /// </summary>
        public AssignView(AssignViewController controller)
        {
            _controller = controller;

            InitializeComponent();

        }

        /// <summary>
        /// ResetBindings(false) tells the grid that the items changed but the item type did not, so
        /// it re-reads every row without rebuilding its columns.
        /// </summary>
        public void NotifyDevicesLoaded()
        {

            // Controls may only be touched on the UI thread, so the rebinding goes through
            // ExecuteInvokeRequire.
            this.ExecuteInvokeRequire(() =>
            {
                _bindingSourceDevices.DataSource = MyModel.Devices;
                _bindingSourceDevices.ResetBindings(false);
            });

        }

        
        /// <summary>
        /// Rebinds teams and refilters before disabling the refresh, team and search inputs, so the
        /// selection and the search text can't change while teams load.
        /// </summary>
        public void OnLoadingTeamsStart()
        {
            this.ExecuteInvokeRequire(() =>
            {
                // When a refresh has just cleared Teams, this rebinding empties the combo box.
                // With no selection, ApplyFilter then gives the athlete grid an empty list.
                _bindingSourceTeams.DataSource = MyModel.Teams;
                _bindingSourceTeams.ResetBindings(false);
                ApplyFilter();
                _loadingCircle.Visible = true;
                _loadingCircle.Active = true;
                _buttonRefresh.Enabled = false;
                _comboBoxTeams.Enabled = false;
                _textBoxSearch.Enabled = false;
            });

        }

        /// <summary>
        /// Inputs are re-enabled and teams rebound whether or not loading failed. The error message
        /// is shown only after the lists are back in place.
        /// </summary>
        public void OnLoadingTeamsCompleted(Exception error)
        {
            this.ExecuteInvokeRequire(() =>
            {
                _loadingCircle.Visible = false;
                _loadingCircle.Active = false;
                _buttonRefresh.Enabled = true;
                _comboBoxTeams.Enabled = true;
                _textBoxSearch.Enabled = true;
                // Teams is rebound even when error is set. The grid and combo box therefore show
                // whatever the list holds after a failed load, which may be nothing.
                _bindingSourceTeams.DataSource = MyModel.Teams;
                _bindingSourceTeams.ResetBindings(false);
                // Under Mono the combo box can miss its binding context and stay empty, or lose its
                // selection when the teams are loaded again; binding it again fills it and selects
                // the first team.
                if (_comboBoxTeams.SelectedIndex == -1 && _bindingSourceTeams.Count > 0)
                {
                    _comboBoxTeams.DataSource = null;
                    _comboBoxTeams.DataSource = _bindingSourceTeams;
                    _comboBoxTeams.DisplayMember = "Name";
                }
                // Runs after any rebinding above, so the filter reads the team that is selected
                // now rather than the one from before the load.
                ApplyFilter();
                if (error != null)
                {
                    this.ShowErrorMessage(error.Message);
                }
            });

        }

        /// <summary>
        /// Holds either the selected team's own Athletes list or a filtered copy of it.
        /// </summary>
        private BindingList<AthleteViewModel> _athletesToDisplay;
        /// <summary>
        /// With no team selected the grid gets an empty list. With a blank or whitespace-only
        /// search it shows all of the team's athletes.
        /// </summary>
        private void ApplyFilter()
        {
            

            if(_comboBoxTeams.SelectedIndex != -1)
            {
                // The combo box is bound to MyModel.Teams through _bindingSourceTeams, so each
                // item is a TeamViewModel.
                TeamViewModel selectedTeam = (TeamViewModel)_comboBoxTeams.SelectedItem;

                if (!string.IsNullOrEmpty(_textBoxSearch.Text.Trim()))
                {
                    // The match is a case-sensitive substring test on the trimmed text, so "ann"
                    // does not match "Anna".
                    _athletesToDisplay = new BindingList<AthleteViewModel>(selectedTeam.Athletes.Where(a => a.FullName.Contains(_textBoxSearch.Text.Trim())).ToList());
                }
                else
                {
                    // Binds the team's own list rather than a copy, so changes to that list reach
                    // the grid.
                    _athletesToDisplay = selectedTeam.Athletes;
                }

            }
            else
            {
                // An empty list rather than null, so the grid is bound to a real list that has no
                // rows.
                _athletesToDisplay = new BindingList<AthleteViewModel>();
            }

            // Every branch ends here, so the athlete grid is rebound on every filter call, whether
            // or not the result changed.
            _bindingSourceAthletes.DataSource = _athletesToDisplay;
            _bindingSourceAthletes.ResetBindings(false);
        }

        /// <summary>
        /// Teams is cleared in place. The binding source keeps the same list object, and the
        /// rebinding below only makes the controls show that it is now empty.
        /// </summary>
        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            // Clearing and rebinding before LoadTeams stops the combo box from showing the old
            // teams while new ones load.
            MyModel.Teams.Clear();

            _bindingSourceTeams.DataSource = MyModel.Teams;
            _bindingSourceTeams.ResetBindings(false);

            // Called last, after the combo box and the athlete grid already show empty lists.
            _controller.LoadTeams();
        }

        /// <summary>
        /// The search is applied only on this click or on Return in the search box. Typing alone
        /// leaves the grid unchanged.
        /// </summary>
        private void ButtonSearchClick(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        /// <summary>
        /// Also fires while the combo box is being rebound, so ApplyFilter can run several times
        /// during a single team load.
        /// </summary>
        private void ComboBoxTeamsSelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        /// <summary>
        /// Every left press on a row starts a drag. A plain click therefore also passes through
        /// DoDragDrop before the cell is highlighted.
        /// </summary>
        private void _dataGridViewAthtletes_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Get the index of the item the mouse is below.
                DataGridView.HitTestInfo hitTest = _dataGridViewAthtletes.HitTest(e.X, e.Y);

                // RowIndex is -1 for a press on the empty area below the last row. No drag or
                // highlight happens there.
                if (hitTest.RowIndex >= 0)
                {
                    var value = _dataGridViewAthtletes.Rows[hitTest.RowIndex].DataBoundItem;
                    // DoDragDrop blocks until the drag ends, so the highlighting below runs only
                    // after a drop or a plain click. The drop handler reads the data back as
                    // AthleteViewModel, so the bound item must stay that type.
                    this._dataGridViewAthtletes.DoDragDrop(value,
                        DragDropEffects.Move);

                    //reseting color for first cell
                    foreach (DataGridViewRow dvr in _dataGridViewAthtletes.Rows)
                    {
                        DataGridViewCellStyle dataGridViewStyle = new DataGridViewCellStyle();
                        dataGridViewStyle.BackColor = Color.White;
                        // Only the clicked column is reset. That is every cell, because the grid
                        // has a single column.
                        dvr.Cells[hitTest.ColumnIndex].Style = dataGridViewStyle;
                    }

                    // Clears the color of the area below the rows, which is not part of any cell.
                    _dataGridViewAthtletes.BackgroundColor = Color.White;

                    //choosing row color
                    DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();

                    dataGridViewCellStyle.BackColor = clickedColor;
                    this._dataGridViewAthtletes.Rows[hitTest.RowIndex].Cells[hitTest.ColumnIndex].Style = dataGridViewCellStyle;

                }

            }
        }

        /// <summary>
        /// Mirrors the highlighting in the athlete grid's MouseDown: every cell in the clicked
        /// column turns white, then the clicked cell gets clickedColor.
        /// </summary>
        private void _dataGridViewDevices_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            //reseting color for first cell
            foreach (DataGridViewRow dvr in _dataGridViewDevices.Rows)
            {
                DataGridViewCellStyle dataGridViewStyle = new DataGridViewCellStyle();
                dataGridViewStyle.BackColor = Color.White;
                dvr.Cells[e.ColumnIndex].Style = dataGridViewStyle;
            }
            //choosing row color
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            dataGridViewCellStyle.BackColor = clickedColor;
            // Header clicks would give a row index of -1, but the column headers are hidden.
            this._dataGridViewDevices.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = dataGridViewCellStyle;
        }

        /// <summary>
        /// Drag events reach this grid only because InitializeComponent sets AllowDrop on it.
        /// </summary>
        private void _dataGridViewDevices_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts every drag as a move. The drop handler decides whether a row was hit.
            e.Effect = DragDropEffects.Move;
        }

        private void _dataGridViewDevices_DragDrop(object sender, DragEventArgs e)
        {

            // DragEventArgs carries screen coordinates, and HitTest needs client coordinates.
            Point clientPoint = _dataGridViewDevices.PointToClient(new Point(e.X, e.Y));
            // Get the row index of the item the mouse is below.
            DataGridView.HitTestInfo hitTest = _dataGridViewDevices.HitTest(clientPoint.X, clientPoint.Y);

            // A drop below the last row gives -1. Nothing is assigned then, and the grid stays
            // enabled.
            if (hitTest.RowIndex >= 0)
            {
                var draggedAthlete = (AthleteViewModel)e.Data.GetData(typeof(AthleteViewModel));

                // The devices binding source holds MyModel.Devices, so each bound item is a
                // DeviceViewModel.
                var device = (DeviceViewModel)_dataGridViewDevices.Rows[hitTest.RowIndex].DataBoundItem;

                _loadingCircleAssign.Visible = true;
                _loadingCircleAssign.Active = true;
                // The grid stays disabled until the controller's callback runs, so a second drop
                // can't start while an assignment is pending.
                _dataGridViewDevices.Enabled = false;

                // The callback receives null on success or the exception on failure. The view
                // re-enables itself and reports the error only from inside that callback.
                _controller.AssignUser(draggedAthlete, device, ex =>
                {
                    // The callback may run off the UI thread.
                    this.ExecuteInvokeRequire(() =>
                    {
                        _dataGridViewDevices.Enabled = true;
                        _loadingCircleAssign.Visible = false;
                        _loadingCircleAssign.Active = false;
                        if(ex != null)
                        {
                            this.ShowErrorMessage(ex.Message);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Only the Return key triggers filtering. KeyUp for other keys is ignored.
        /// </summary>
        private void TextBoxSearchKeyUp(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                ApplyFilter();
            }
            
        }

        /// <summary>
        /// Replaces the default painting of the athlete cells. It fills the background, then draws
        /// the bottom and right grid lines, an account icon and the athlete's name.
        /// </summary>
        private void _dataGridViewAthtletes_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            using (Brush gridBrush = new SolidBrush(_dataGridViewAthtletes.GridColor))
            {
                using (Brush backColorBrush = new SolidBrush(e.CellStyle.BackColor))
                {
                    using (Pen gridLinePen = new Pen(gridBrush))
                    {

                        // Fills with the cell style's back color, so the clickedColor highlight
                        // shows through the custom painting.
                        e.Graphics.FillRectangle(backColorBrush, e.CellBounds);

                        // Each GetObject gives a new bitmap, disposed after this paint.
                        using (Bitmap image = (Bitmap)Dorribex.Services.Properties.Resources.ResourceManager.GetObject("account_grey"))
                        {
                            if (e.Value != null)
                            {
                                // Draw Bottom Border
                                e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left,
                                    e.CellBounds.Bottom - 1, e.CellBounds.Right - 1,
                                    e.CellBounds.Bottom - 1);

                                // Draw Right Border
                                e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1,
                                    e.CellBounds.Top, e.CellBounds.Right - 1,
                                    e.CellBounds.Bottom);

                                // Uses integer division. With the 50-pixel row height, Height / 4 is
                                // 12, so a 24-pixel icon sits at Y + 12 - 6 - 2 = Y + 4. The name is
                                // drawn at X + 60 to clear the icon.
                                e.Graphics.DrawImage(image, new Point(e.CellBounds.X + 10,
                                    e.CellBounds.Height / 4
                                        - image.Height / 4
                                            + e.CellBounds.Y - 2));

                                // e.Value is the bound FullName. The cast expects a string and
                                // throws for any other non-null type.
                                e.Graphics.DrawString((String)e.Value,
                                    e.CellStyle.Font, Brushes.Black, e.CellBounds.X + 60,
                                    e.CellBounds.Height / 4
                                        + e.CellBounds.Y + 4, StringFormat.GenericDefault);
                            }
                        }
                        // Set even when Value is null, so empty cells get only the background fill
                        // and never the default painting.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Takes its grid-line color from the athletes grid, so the lines in both grids share one
        /// color.
        /// </summary>
        private void _dataGridViewDevices_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

            using (Brush gridBrush = new SolidBrush(_dataGridViewAthtletes.GridColor))
            {
                using (Brush backColorBrush = new SolidBrush(e.CellStyle.BackColor))
                {
                    using (Pen gridLinePen = new Pen(gridBrush))
                    {

                        e.Graphics.FillRectangle(backColorBrush, e.CellBounds);

                        // Each resource read is a new bitmap; all three are disposed after this paint.
                        // The last scales the resource to 1/60 with integer division. For example,
                        // 1200x1800 becomes 20x30.
                        using (var resource = Properties.Resources.device_front)
                        using (var image = new Bitmap(resource))
                        using (var img = new Bitmap(image, new Size(image.Width / 60, image.Height / 60)))
                        {
                        
                            // Draw Bottom Border
                            e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left,
                                e.CellBounds.Bottom - 1, e.CellBounds.Right - 1,
                                e.CellBounds.Bottom - 1);

                            // Draw Right Border
                            e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1,
                                e.CellBounds.Top, e.CellBounds.Right - 1,
                                e.CellBounds.Bottom);

                            // e.Value is the bound DefaultUser. A device with no default user
                            // still gets its background and grid lines, but no icon or text. The
                            // athlete grid, by contrast, also skips its grid lines when the value
                            // is null.
                            if (e.Value != null)
                            {
                                // Works like the athlete icon, with integer division. For a
                                // 30-pixel-high scaled image in a 50-pixel row, 12 - 7 + 4 places
                                // the image at Y + 9, and X + 20 places it at the left.
                                e.Graphics.DrawImage(img, new Point(e.CellBounds.X + 20,
                                                                e.CellBounds.Height / 4
                                                                    - img.Height / 4
                                                                        + e.CellBounds.Y + 4));

                                // Reads by row index from MyModel.Devices, which is the list bound to
                                // this grid, so rows and model entries line up. With a 50-pixel row
                                // the serial is drawn at Y + 12 + 4 - 10 = Y + 6.
                                e.Graphics.DrawString(MyModel.Devices[e.RowIndex].Serial,
                                                    e.CellStyle.Font, Brushes.Black, 60,
                                                    e.CellBounds.Height / 4
                                                        + e.CellBounds.Y + 4 - 10, StringFormat.GenericDefault);

									// The default user goes 20 pixels below the serial, at Y + 26.
									// Both lines use x = 60 from the grid's left edge, which matches
									// the single full-width column.
									e.Graphics.DrawString(MyModel.Devices[e.RowIndex].DefaultUser,
                                                    e.CellStyle.Font, Brushes.Black, 60,
                                                    e.CellBounds.Height / 4
                                                        + e.CellBounds.Y + 4 + 10, StringFormat.GenericDefault);
                            }
                        }
                        // Suppresses the default text painting so the bound DefaultUser value
                        // isn't drawn a second time.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The child controls are released by base.Dispose through the Controls collection.
        /// components covers the non-control parts, such as the binding sources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The binding sources start with typeof(...) data sources, so the grids and the combo box
        /// know the item shape at design time. The lists from MyModel replace them at run time.
        /// BeginInit/EndInit and SuspendLayout/ResumeLayout hold back initialization and layout
        /// until every property is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this._panelAssignTitle = new BufferedPanel(this.components);
            this._labelAssign = new Label();
            this._panelLine = new BufferedPanel(this.components);
            this._bufferedTableLayoutPanel = new BufferedTableLayoutPanel(this.components);
            this._bufferedPanelDevices = new BufferedPanel(this.components);
            this._loadingCircleAssign = new MRG.Controls.UI.LoadingCircle();
            this._dataGridViewDevices = new DataGridView();
            this.synchronizationContextDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this._bindingSourceDevices = new BindingSource(this.components);
            this._labelConnectedDevices = new Label();
            this._bufferedPanelAthletes = new BufferedPanel(this.components);
            this._loadingCircle = new MRG.Controls.UI.LoadingCircle();
            this._buttonSearch = new Button();
            this._labelTeams = new Label();
            this._labelSearch = new Label();
            this._textBoxSearch = new TextBox();
            this._comboBoxTeams = new ComboBox();
            this._bindingSourceTeams = new BindingSource(this.components);
            this._dataGridViewAthtletes = new DataGridView();
            this.fullNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this._bindingSourceAthletes = new BindingSource(this.components);
            this._buttonRefresh = new Button();
            this._labelAthletes = new Label();
            this._panelAssignTitle.SuspendLayout();
            this._bufferedTableLayoutPanel.SuspendLayout();
            this._bufferedPanelDevices.SuspendLayout();
            ((ISupportInitialize)(this._dataGridViewDevices)).BeginInit();
            ((ISupportInitialize)(this._bindingSourceDevices)).BeginInit();
            this._bufferedPanelAthletes.SuspendLayout();
            ((ISupportInitialize)(this._bindingSourceTeams)).BeginInit();
            ((ISupportInitialize)(this._dataGridViewAthtletes)).BeginInit();
            ((ISupportInitialize)(this._bindingSourceAthletes)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelAssignTitle
            // 
            this._panelAssignTitle.Controls.Add(this._labelAssign);
            this._panelAssignTitle.Dock = DockStyle.Top;
            this._panelAssignTitle.Location = new Point(0, 0);
            this._panelAssignTitle.Margin = new Padding(4);
            this._panelAssignTitle.Name = "_panelAssignTitle";
            this._panelAssignTitle.Size = new Size(795, 47);
            this._panelAssignTitle.TabIndex = 7;
            // 
            // _labelAssign
            // 
            this._labelAssign.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this._labelAssign.ForeColor = Color.Black;
            this._labelAssign.Location = new Point(19, 9);
            this._labelAssign.Margin = new Padding(4, 0, 4, 0);
            this._labelAssign.Name = "_labelAssign";
            this._labelAssign.Size = new Size(284, 28);
            this._labelAssign.TabIndex = 2;
            this._labelAssign.Text = "Assign User to Device";
            // 
            // _panelLine
            // 
            this._panelLine.BorderStyle = BorderStyle.FixedSingle;
            this._panelLine.Dock = DockStyle.Top;
            this._panelLine.Location = new Point(0, 47);
            this._panelLine.Margin = new Padding(4);
            this._panelLine.Name = "_panelLine";
            this._panelLine.Size = new Size(795, 1);
            this._panelLine.TabIndex = 20;
            // 
            // _bufferedTableLayoutPanel
            // 
            this._bufferedTableLayoutPanel.ColumnCount = 2;
            this._bufferedTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._bufferedTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._bufferedTableLayoutPanel.Controls.Add(this._bufferedPanelDevices, 0, 0);
            this._bufferedTableLayoutPanel.Controls.Add(this._bufferedPanelAthletes, 1, 0);
            this._bufferedTableLayoutPanel.Dock = DockStyle.Fill;
            this._bufferedTableLayoutPanel.Location = new Point(0, 48);
            this._bufferedTableLayoutPanel.Margin = new Padding(4);
            this._bufferedTableLayoutPanel.Name = "_bufferedTableLayoutPanel";
            this._bufferedTableLayoutPanel.RowCount = 1;
            this._bufferedTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this._bufferedTableLayoutPanel.Size = new Size(795, 645);
            this._bufferedTableLayoutPanel.TabIndex = 21;
            // 
            // _bufferedPanelDevices
            // 
            this._bufferedPanelDevices.Controls.Add(this._loadingCircleAssign);
            this._bufferedPanelDevices.Controls.Add(this._dataGridViewDevices);
            this._bufferedPanelDevices.Controls.Add(this._labelConnectedDevices);
            this._bufferedPanelDevices.Dock = DockStyle.Fill;
            this._bufferedPanelDevices.Location = new Point(0, 0);
            this._bufferedPanelDevices.Margin = new Padding(0);
            this._bufferedPanelDevices.Name = "_bufferedPanelDevices";
            this._bufferedPanelDevices.Size = new Size(397, 645);
            this._bufferedPanelDevices.TabIndex = 0;
            // 
            // _loadingCircleAssign
            // 
            this._loadingCircleAssign.Active = false;
            this._loadingCircleAssign.Anchor = AnchorStyles.None;
            this._loadingCircleAssign.BackColor = Color.Transparent;
            this._loadingCircleAssign.Color = Color.DarkGray;
            this._loadingCircleAssign.InnerCircleRadius = 8;
            this._loadingCircleAssign.Location = new Point(179, 306);
            this._loadingCircleAssign.Margin = new Padding(4);
            this._loadingCircleAssign.Name = "_loadingCircleAssign";
            this._loadingCircleAssign.NumberSpoke = 24;
            this._loadingCircleAssign.OuterCircleRadius = 9;
            this._loadingCircleAssign.RotationSpeed = 100;
            this._loadingCircleAssign.Size = new Size(41, 33);
            this._loadingCircleAssign.SpokeThickness = 4;
            this._loadingCircleAssign.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            this._loadingCircleAssign.TabIndex = 15;
            this._loadingCircleAssign.Visible = false;
            // 
            // _dataGridViewDevices
            // 
            this._dataGridViewDevices.AllowDrop = true;
            this._dataGridViewDevices.AllowUserToAddRows = false;
            this._dataGridViewDevices.AllowUserToDeleteRows = false;
            this._dataGridViewDevices.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._dataGridViewDevices.AutoGenerateColumns = false;
            this._dataGridViewDevices.BackgroundColor = Color.White;
            this._dataGridViewDevices.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridViewDevices.ColumnHeadersVisible = false;
            this._dataGridViewDevices.Columns.AddRange(new DataGridViewColumn[] {
            this.synchronizationContextDataGridViewTextBoxColumn});
            this._dataGridViewDevices.DataSource = this._bindingSourceDevices;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this._dataGridViewDevices.DefaultCellStyle = dataGridViewCellStyle1;
            this._dataGridViewDevices.Location = new Point(4, 39);
            this._dataGridViewDevices.Margin = new Padding(4);
            this._dataGridViewDevices.Name = "_dataGridViewDevices";
            this._dataGridViewDevices.RowHeadersVisible = false;
            this._dataGridViewDevices.RowHeadersWidth = 20;
            this._dataGridViewDevices.RowTemplate.Height = 50;
            this._dataGridViewDevices.RowTemplate.Resizable = DataGridViewTriState.False;
            this._dataGridViewDevices.Size = new Size(389, 602);
            this._dataGridViewDevices.TabIndex = 4;
            this._dataGridViewDevices.CellClick += new DataGridViewCellEventHandler(this._dataGridViewDevices_CellClick);
            this._dataGridViewDevices.CellPainting += new DataGridViewCellPaintingEventHandler(this._dataGridViewDevices_CellPainting);
            this._dataGridViewDevices.DragDrop += new DragEventHandler(this._dataGridViewDevices_DragDrop);
            this._dataGridViewDevices.DragEnter += new DragEventHandler(this._dataGridViewDevices_DragEnter);
            // 
            // synchronizationContextDataGridViewTextBoxColumn
            // 
            this.synchronizationContextDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.synchronizationContextDataGridViewTextBoxColumn.DataPropertyName = "DefaultUser";
            this.synchronizationContextDataGridViewTextBoxColumn.HeaderText = "DefaultUser";
            this.synchronizationContextDataGridViewTextBoxColumn.Name = "synchronizationContextDataGridViewTextBoxColumn";
            this.synchronizationContextDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // _bindingSourceDevices
            // 
            this._bindingSourceDevices.DataSource = typeof(DeviceViewModel);
            // 
            // _labelConnectedDevices
            // 
            this._labelConnectedDevices.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._labelConnectedDevices.ForeColor = Color.Black;
            this._labelConnectedDevices.Location = new Point(20, 10);
            this._labelConnectedDevices.Margin = new Padding(4, 0, 4, 0);
            this._labelConnectedDevices.Name = "_labelConnectedDevices";
            this._labelConnectedDevices.Size = new Size(200, 21);
            this._labelConnectedDevices.TabIndex = 3;
            this._labelConnectedDevices.Text = "Connected Dorribexs";
            // 
            // _bufferedPanelAthletes
            // 
            this._bufferedPanelAthletes.Controls.Add(this._loadingCircle);
            this._bufferedPanelAthletes.Controls.Add(this._buttonSearch);
            this._bufferedPanelAthletes.Controls.Add(this._labelTeams);
            this._bufferedPanelAthletes.Controls.Add(this._labelSearch);
            this._bufferedPanelAthletes.Controls.Add(this._textBoxSearch);
            this._bufferedPanelAthletes.Controls.Add(this._comboBoxTeams);
            this._bufferedPanelAthletes.Controls.Add(this._dataGridViewAthtletes);
            this._bufferedPanelAthletes.Controls.Add(this._buttonRefresh);
            this._bufferedPanelAthletes.Controls.Add(this._labelAthletes);
            this._bufferedPanelAthletes.Dock = DockStyle.Fill;
            this._bufferedPanelAthletes.Location = new Point(397, 0);
            this._bufferedPanelAthletes.Margin = new Padding(0);
            this._bufferedPanelAthletes.Name = "_bufferedPanelAthletes";
            this._bufferedPanelAthletes.Size = new Size(398, 645);
            this._bufferedPanelAthletes.TabIndex = 1;
            // 
            // _loadingCircle
            // 
            this._loadingCircle.Active = false;
            this._loadingCircle.Anchor = AnchorStyles.None;
            this._loadingCircle.BackColor = Color.Transparent;
            this._loadingCircle.Color = Color.DarkGray;
            this._loadingCircle.InnerCircleRadius = 8;
            this._loadingCircle.Location = new Point(176, 341);
            this._loadingCircle.Margin = new Padding(4);
            this._loadingCircle.Name = "_loadingCircle";
            this._loadingCircle.NumberSpoke = 24;
            this._loadingCircle.OuterCircleRadius = 9;
            this._loadingCircle.RotationSpeed = 100;
            this._loadingCircle.Size = new Size(41, 33);
            this._loadingCircle.SpokeThickness = 4;
            this._loadingCircle.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            this._loadingCircle.TabIndex = 14;
            this._loadingCircle.Visible = false;
            // 
            // _buttonSearch
            // 
            this._buttonSearch.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._buttonSearch.BackColor = SystemColors.Control;
            this._buttonSearch.BackgroundImage = Dorribex.Services.Properties.Resources.find;
            this._buttonSearch.BackgroundImageLayout = ImageLayout.Zoom;
            this._buttonSearch.Location = new Point(354, 42);
            this._buttonSearch.Margin = new Padding(4);
            this._buttonSearch.Name = "_buttonSearch";
            this._buttonSearch.Size = new Size(35, 28);
            this._buttonSearch.TabIndex = 13;
            this._buttonSearch.UseVisualStyleBackColor = false;
            this._buttonSearch.Click += new EventHandler(this.ButtonSearchClick);
            // 
            // _labelTeams
            // 
            this._labelTeams.AutoSize = true;
            this._labelTeams.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._labelTeams.Location = new Point(20, 79);
            this._labelTeams.Margin = new Padding(4, 0, 4, 0);
            this._labelTeams.Name = "_labelTeams";
            this._labelTeams.Size = new Size(51, 20);
            this._labelTeams.TabIndex = 12;
            this._labelTeams.Text = "Teams";
            // 
            // _labelSearch
            // 
            this._labelSearch.AutoSize = true;
            this._labelSearch.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._labelSearch.Location = new Point(20, 47);
            this._labelSearch.Margin = new Padding(4, 0, 4, 0);
            this._labelSearch.Name = "_labelSearch";
            this._labelSearch.Size = new Size(53, 20);
            this._labelSearch.TabIndex = 12;
            this._labelSearch.Text = "Search";
            // 
            // _textBoxSearch
            // 
            this._textBoxSearch.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._textBoxSearch.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._textBoxSearch.Location = new Point(100, 43);
            this._textBoxSearch.Margin = new Padding(4);
            this._textBoxSearch.Name = "_textBoxSearch";
            this._textBoxSearch.Size = new Size(245, 27);
            this._textBoxSearch.TabIndex = 11;
            this._textBoxSearch.KeyUp += new KeyEventHandler(this.TextBoxSearchKeyUp);
            // 
            // _comboBoxTeams
            // 
            this._comboBoxTeams.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._comboBoxTeams.DataSource = this._bindingSourceTeams;
            this._comboBoxTeams.DisplayMember = "Name";
            this._comboBoxTeams.DropDownStyle = ComboBoxStyle.DropDownList;
            this._comboBoxTeams.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._comboBoxTeams.FormattingEnabled = true;
            this._comboBoxTeams.Location = new Point(100, 75);
            this._comboBoxTeams.Margin = new Padding(4);
            this._comboBoxTeams.Name = "_comboBoxTeams";
            this._comboBoxTeams.Size = new Size(293, 28);
            this._comboBoxTeams.TabIndex = 10;
            this._comboBoxTeams.ValueMember = "Id";
            this._comboBoxTeams.SelectedIndexChanged += new EventHandler(this.ComboBoxTeamsSelectedIndexChanged);
            // 
            // _bindingSourceTeams
            // 
            this._bindingSourceTeams.DataSource = typeof(TeamViewModel);
            // 
            // _dataGridViewAthtletes
            // 
            this._dataGridViewAthtletes.AllowDrop = true;
            this._dataGridViewAthtletes.AllowUserToAddRows = false;
            this._dataGridViewAthtletes.AllowUserToDeleteRows = false;
            this._dataGridViewAthtletes.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._dataGridViewAthtletes.AutoGenerateColumns = false;
            this._dataGridViewAthtletes.BackgroundColor = Color.White;
            this._dataGridViewAthtletes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridViewAthtletes.ColumnHeadersVisible = false;
            this._dataGridViewAthtletes.Columns.AddRange(new DataGridViewColumn[] {
            this.fullNameDataGridViewTextBoxColumn});
            this._dataGridViewAthtletes.DataSource = this._bindingSourceAthletes;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this._dataGridViewAthtletes.DefaultCellStyle = dataGridViewCellStyle2;
            this._dataGridViewAthtletes.Location = new Point(4, 108);
            this._dataGridViewAthtletes.Margin = new Padding(4);
            this._dataGridViewAthtletes.Name = "_dataGridViewAthtletes";
            this._dataGridViewAthtletes.RowHeadersVisible = false;
            this._dataGridViewAthtletes.RowHeadersWidth = 20;
            this._dataGridViewAthtletes.RowTemplate.Height = 50;
            this._dataGridViewAthtletes.RowTemplate.Resizable = DataGridViewTriState.False;
            this._dataGridViewAthtletes.Size = new Size(390, 533);
            this._dataGridViewAthtletes.TabIndex = 9;
            this._dataGridViewAthtletes.CellPainting += new DataGridViewCellPaintingEventHandler(this._dataGridViewAthtletes_CellPainting);
            this._dataGridViewAthtletes.MouseDown += new MouseEventHandler(this._dataGridViewAthtletes_MouseDown);
            // 
            // fullNameDataGridViewTextBoxColumn
            // 
            this.fullNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.fullNameDataGridViewTextBoxColumn.DataPropertyName = "FullName";
            this.fullNameDataGridViewTextBoxColumn.HeaderText = "User";
            this.fullNameDataGridViewTextBoxColumn.Name = "fullNameDataGridViewTextBoxColumn";
            this.fullNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // _bindingSourceAthletes
            // 
            this._bindingSourceAthletes.DataSource = typeof(AthleteViewModel);
            // 
            // _buttonRefresh
            // 
            this._buttonRefresh.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._buttonRefresh.BackColor = SystemColors.Control;
            this._buttonRefresh.Font = new Font("Segoe UI", 8.25F);
            this._buttonRefresh.ForeColor = SystemColors.ControlText;
            this._buttonRefresh.Location = new Point(248, 6);
            this._buttonRefresh.Margin = new Padding(4);
            this._buttonRefresh.Name = "_buttonRefresh";
            this._buttonRefresh.Size = new Size(147, 30);
            this._buttonRefresh.TabIndex = 8;
            this._buttonRefresh.Text = "REFRESH";
            this._buttonRefresh.UseVisualStyleBackColor = false;
            this._buttonRefresh.Click += new EventHandler(this.ButtonRefreshClick);
            // 
            // _labelAthletes
            // 
            this._labelAthletes.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._labelAthletes.ForeColor = Color.Black;
            this._labelAthletes.Location = new Point(11, 12);
            this._labelAthletes.Margin = new Padding(4, 0, 4, 0);
            this._labelAthletes.Name = "_labelAthletes";
            this._labelAthletes.Size = new Size(108, 21);
            this._labelAthletes.TabIndex = 4;
            this._labelAthletes.Text = "Athletes";
            // 
            // AssignView
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this._bufferedTableLayoutPanel);
            this.Controls.Add(this._panelLine);
            this.Controls.Add(this._panelAssignTitle);
            this.Margin = new Padding(4);
            this.Name = "AssignView";
            this.Size = new Size(795, 693);
            this._panelAssignTitle.ResumeLayout(false);
            this._bufferedTableLayoutPanel.ResumeLayout(false);
            this._bufferedPanelDevices.ResumeLayout(false);
            ((ISupportInitialize)(this._dataGridViewDevices)).EndInit();
            ((ISupportInitialize)(this._bindingSourceDevices)).EndInit();
            this._bufferedPanelAthletes.ResumeLayout(false);
            this._bufferedPanelAthletes.PerformLayout();
            ((ISupportInitialize)(this._bindingSourceTeams)).EndInit();
            ((ISupportInitialize)(this._dataGridViewAthtletes)).EndInit();
            ((ISupportInitialize)(this._bindingSourceAthletes)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
