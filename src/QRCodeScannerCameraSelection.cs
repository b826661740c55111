/*
 * Shows the cameras found by its own TouchlessMgr in a combo box as a modal dialog and lets the
 * user pick one. The constructor stores a preferred camera name, and on load the list is filled
 * and the entry whose display text equals that name is preselected. Selecting an entry maps the
 * combo index back into the manager's camera list and updates SelectedCamera and
 * SelectedCameraName, which callers read after ShowDialog returns. OK yields DialogResult.OK only
 * when SelectedCamera is not null; otherwise the dialog returns Cancel.
 */
using System;
using System.Windows.Forms;
using TouchlessLib;

namespace Tallatix.Garmevo.DotNetControls
{
    #region Public Class

    public class QRCodeScannerCameraSelection : Form
    {
        #region Members
        /// <summary>
        /// The Camera objects placed in the combo box and returned through SelectedCamera come from
        /// this instance's Cameras collection.
        /// </summary>
        private readonly TouchlessMgr _touchlessLibManager;

        private System.ComponentModel.IContainer components;
        private Label lblSelectCamera;
        private ComboBox cmbCamera;
        private Button btnOk;
        private Button btnCancel;
        #endregion

        /// <summary>
        /// Gets the selected camera.
        /// </summary>
        [System.CLSCompliant(false)]
        public Camera SelectedCamera
        {
            get; private set;
        }

        /// <summary>
        /// Gets the name of the selected camera.
        /// </summary>
        public string SelectedCameraName 
        {
            get; private set;
        }
 
        /// <summary>
        /// Ctor.
        /// </summary>
        public QRCodeScannerCameraSelection(string cameraName)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;

            // Seeds the name PopulateCombobox matches against; if no entry matches, it stays as
            // given until the user picks an entry.
            SelectedCameraName = cameraName;
            _touchlessLibManager = new TouchlessMgr();
        }

        #region Event Handler
        /// <summary>
        /// Form load event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QRCodeScannerCameraSelection_Load(object sender, EventArgs e)
        {
            PopulateCombobox();
        }

        /// <summary>
        /// Populates the camera combobox.
        /// </summary>
        protected void PopulateCombobox()
        {
            cmbCamera.Items.Clear();
            foreach (Camera camera in _touchlessLibManager.Cameras)
            {
                cmbCamera.Items.Add(camera);
            }

            // The loop does not break, so if several cameras share the same text, the last one is
            // selected. Setting SelectedIndex raises SelectedIndexChanged, which fills
            // SelectedCamera.
            for (int i = 0; i < cmbCamera.Items.Count; i++)
            {
                if (cmbCamera.GetItemText(cmbCamera.Items[i]).Equals(SelectedCameraName))
                {
                    cmbCamera.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Combobox selected index changed event handler.
        /// Change the camera device accordingly.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CameraCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCamera.SelectedIndex == -1) 
            {
                SelectedCamera = null;
                return;
            }
            
            // Indexes the manager's list rather than using the combo item, relying on
            // PopulateCombobox having added the cameras in that same order.
            Camera camera = _touchlessLibManager.Cameras[cmbCamera.SelectedIndex];
            if (camera == null) 
            {
                SelectedCamera = null;    
            }

            SelectedCamera = camera;

            // cmbCamera.Text is the selected item's display text, the same string PopulateCombobox
            // compares with.
            SelectedCameraName = cmbCamera.Text;       
        }

        /// <summary>
        /// OK button click event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, EventArgs e)
        {     
            // With no selection, OK acts like cancel; for example, an empty camera list always
            // gives DialogResult.Cancel.
            DialogResult = SelectedCamera != null ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Cancel button click event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel is also the form's CancelButton, so pressing Escape ends the dialog the
            // same way.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblSelectCamera = new System.Windows.Forms.Label();
            this.cmbCamera = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelectCamera
            // 
            this.lblSelectCamera.AutoSize = true;
            this.lblSelectCamera.Location = new System.Drawing.Point(12, 15);
            this.lblSelectCamera.Name = "lblSelectCamera";
            this.lblSelectCamera.Size = new System.Drawing.Size(80, 13);
            this.lblSelectCamera.TabIndex = 0;
            this.lblSelectCamera.Text = "Kamera wählen";
            // 
            // cmbCamera
            // 
            this.cmbCamera.FormattingEnabled = true;
            this.cmbCamera.Location = new System.Drawing.Point(98, 12);
            this.cmbCamera.Name = "cmbCamera";
            this.cmbCamera.Size = new System.Drawing.Size(276, 21);
            this.cmbCamera.TabIndex = 1;
            this.cmbCamera.SelectedIndexChanged += new System.EventHandler(this.CameraCombobox_SelectedIndexChanged);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(284, 39);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Übernehmen";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(203, 39);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // QRCodeScannerCameraSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(382, 71);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.cmbCamera);
            this.Controls.Add(this.lblSelectCamera);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "QRCodeScannerCameraSelection";
            this.Text = "Kamera auswählen";
            this.Load += new System.EventHandler(this.QRCodeScannerCameraSelection_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
