#region Using Directives
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Bytescout.BarCodeReader;
using TouchlessLib;
#endregion

namespace Tallatix.Garmevo.DotNetControls
{
    #region Public Classes

    /// <summary>
    /// Camera scanner dialog.
    /// </summary>
    public class QRCodeCameraScanner : Form
    {
        #region Members

        // A single background worker does the decoding.
        private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();
        // We'll use this event object to make sure the background worker thread is finished
        // before closing the dialog.
        private readonly AutoResetEvent _synchronizationEvent = new AutoResetEvent(false);
        // Using this object we'll interact with the camera,
        // like getting list of available camera devices, selecting the current camera, etc.
        private readonly TouchlessMgr _touchlessLibManager;

        /// <summary>
        /// Counts the times GetCameraImage got no frame. Its retry loop stops when this equals 5.
        /// </summary>
        private int _counter;

        private System.ComponentModel.IContainer components;
        private PictureBox pictureBoxPreview;
        private ProgressBar progressBar;

        /// <summary>
        /// Full decoded text of a barcode that has a line starting with "SCT". It stays empty if
        /// none was found.
        /// </summary>
        string result = string.Empty;
        string cameraName = string.Empty;
        /// <summary>
        /// Milliseconds. This is the pause between frame retries and also the longest StopDecoding
        /// waits. Five retries take about 5 × 1500 = 7500 ms.
        /// </summary>
        const int SCAN_DELAY = 1500;

        #endregion

        /// <summary>
        /// Shows the dialog modally. It returns false only for Cancel or Abort. A modal form closed
        /// with no result set returns Cancel, so closing it from Load gives false.
        /// </summary>
        public bool StartCamera(string cameraName)
        {
            this.cameraName = cameraName;
            DialogResult rsExit = ShowDialog();
            if (rsExit == DialogResult.Cancel ||
                rsExit == DialogResult.Abort)
            {
                return false;
            }

            return true;
        }

        public string GetData()
        {
            return result;
        }

        public string GetCameraName()
        {
            return cameraName;
        }

        #region Constructor And Initialization

        /// <summary>
        /// Ctor.
        /// </summary>
        public QRCodeCameraScanner()
        {
            InitializeComponent();

            _touchlessLibManager = new TouchlessMgr();

            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Form load event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void QRCodeCameraScanner_Load(object sender, EventArgs e)
        {
            try
            {
                Camera currentCamera = null;
                // Zero cameras shows a message and closes. One camera is used directly. More than
                // one asks the user, preselecting cameraName.
                if (_touchlessLibManager.Cameras.Count == 0)
                {
                    MessageBox.Show("Schließen Sie eine Kamera an, um einen Giro-Code einlesen zu können.", "Giro-Code scannen", MessageBoxButtons.OK);
                    Close();
                    return;
                }
                else if (_touchlessLibManager.Cameras.Count == 1)
                {
                    currentCamera = _touchlessLibManager.Cameras[0];
                }
                else if (_touchlessLibManager.Cameras.Count > 1)
                {
                    var cameraSelect = new QRCodeScannerCameraSelection(cameraName);
                    DialogResult selectionResult = cameraSelect.ShowDialog();
                    if (selectionResult == DialogResult.OK)
                    {
                        if(cameraSelect.SelectedCamera != null)
                        {
                            currentCamera = cameraSelect.SelectedCamera;
                            cameraName = cameraSelect.SelectedCameraName;
                        }
                    }
                    else
                    {
                        // Returning here means decoding is never started.
                        DialogResult = DialogResult.Cancel;
                        return;
                    }
                }

                if (currentCamera != null)
                {
                    // Capture size matches the preview box (760 × 519), so each frame fills it.
                    currentCamera.CaptureWidth = pictureBoxPreview.Width;
                    currentCamera.CaptureHeight = pictureBoxPreview.Height;

                    currentCamera.OnImageCaptured += CurrentCamera_OnImageCaptured;

                    _touchlessLibManager.CurrentCamera = currentCamera;
                    // The same ToString text is what the selection combobox displays, so the next
                    // run preselects this camera.
                    cameraName = currentCamera.ToString();
                }

                StartDecoding();
            }
            catch
            {
               MessageBox.Show("Auf die Kamera kann nicht zugegriffen werden.", "Giro-Code scannen", MessageBoxButtons.OK);
               Close();
            }
        }
        #endregion

        #region Start Stop Decoding
        /// <summary>
        /// Starts decoding process.
        /// </summary>
        public void StartDecoding()
        {
            // Restricts the reader to QR codes. The selector is handed to the worker as its
            // argument.
            BarcodeTypeSelector barcodeTypeSelector = BarcodeTypeSelector.FromString("QRCode");
            // RunWorkerAsync throws if the worker is still busy, so this must run only once per
            // worker run.
            _backgroundWorker.RunWorkerAsync(barcodeTypeSelector);
        }

        /// <summary>
        /// Stops decoding process.
        /// </summary>
        private void StopDecoding()
        {
            // Requests cancellation, then blocks the calling thread until the worker signals or
            // SCAN_DELAY passes.
            _backgroundWorker.CancelAsync();
            if (_backgroundWorker.IsBusy)
            {
                _synchronizationEvent.WaitOne(SCAN_DELAY, true);
            }
        }
        #endregion

        #region TouchlessLib Events
        private void CurrentCamera_OnImageCaptured(object sender, CameraEventArgs e)
        {
            // This event handler is called when TouchlessLib receives new frame with the camera image.
            // The image is shown in the preview PictureBox.
            pictureBoxPreview.Image = e.Image;
        }
        #endregion

        #region Background Worker Stuff
        /// <summary>
        /// Barcode decoding process. It run in background worker
        /// and passes found barcodes to main form through Invoke mechanism.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Loops until cancelled, until no frame is available, or until any exception. The
            // using block disposes the reader on every one of these exits.
            var senderBackgroundWorker = (BackgroundWorker)sender;
            var barcodeTypeSelector = (BarcodeTypeSelector)e.Argument;

            using (var reader = new Reader())
            {
                reader.RegistrationName = "<BARCODE_READER_REGISTRATION_NAME>";
                reader.RegistrationKey = "<BARCODE_READER_REGISTRATION_KEY>";

                reader.BarcodeTypesToFind = barcodeTypeSelector;

                while (true)
                {
                    // The method is running on a background thread, we can use delegate to access
                    // the proper main thread to get current camera image.
                    // On image we'll run actual decoding and return found barcodes with double delegate.
                    if (senderBackgroundWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        _synchronizationEvent.Set();
                        break;
                    }

                    // Any failure, such as Invoke after the window handle is gone, ends the worker
                    // quietly.
                    try
                    {
                        // GetCameraImage runs on the UI thread through Invoke. Its retry sleeps
                        // therefore block the dialog as well.
                        var currentImage = (Bitmap)Invoke(new GetCameraImageDelegate(GetCameraImage));
                        // Null means no current camera, a disposed form, or exhausted retries.
                        if (currentImage == null)
                        {
                            e.Result = null;
                            return;
                        }

                        FoundBarcode[] barcodes = reader.ReadFrom(currentImage);
                        // BeginInvoke lets the worker read the next frame without waiting. Results
                        // of several frames may therefore queue up.
                        BeginInvoke(new Action<FoundBarcode[]>(UpdateStatus), new object[] { barcodes });
                    }
                    catch { return; }
                }
            }
        }

        private delegate Bitmap GetCameraImageDelegate();

        private Bitmap GetCameraImage()
        {
            if (!IsDisposed && !Disposing && _touchlessLibManager.CurrentCamera != null)
            {
                Bitmap image = null;
                // some times TouchlessLib sends NULL images with frame event
                // we just skip those nulls and try to get
                // a proper image
                do
                {
                    image = _touchlessLibManager.CurrentCamera.GetCurrentImage();

                    if (image == null)
                    {
                        // waits and tries again
                        Thread.Sleep(SCAN_DELAY);
                        _counter++;
                    }
                    else
                    {
                        // The tries count anew for the next frame.
                        _counter = 0;
                        return image;
                    }
                } while (_counter != 5);

                MessageBox.Show("Auf die Kamera kann nicht zugegriffen werden.", "Giro-Code scannen", MessageBoxButtons.OK);

                // if after 5 tries there is no image -> abort
                _backgroundWorker.CancelAsync();

                return null;
            }

            return null;
        }

        /// <summary>
        /// A method running within main thread.
        /// Stores the value of a found transfer code.
        /// </summary>
        /// <param name="foundBarcodes">Found barcodes.</param>
        private void UpdateStatus(FoundBarcode[] foundBarcodes)
        {
            // An empty result is ignored and scanning continues. Any barcode at all stops
            // decoding, but result is set only for a "SCT" line. When several match, the last one
            // wins.
            if(foundBarcodes.Length > 0)
            {
                foreach (FoundBarcode barcode in foundBarcodes)
                {
                    // With CRLF line ends each piece keeps a trailing '\r'. StartsWith still
                    // matches, and result gets the whole payload, not the matching line.
                    foreach (string barcodeValue in barcode.Value.Split('\n'))
                    {
                        if (barcodeValue.StartsWith("SCT"))
                        {
                            result = barcode.Value;
                        }
                    }
                }

                // The event is set before StopDecoding so its wait returns at once. Otherwise the
                // UI thread would stall, and the worker needs that thread for its next Invoke.
                _synchronizationEvent.Set();
                StopDecoding();
            }
        }

        /// <summary>
        /// Run when background worker has completed its thread.
        /// We need to make sure the "completition" happens within main thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Closing is deferred through BeginInvoke. BeginInvoke throws once the window
                // handle is gone, and the catch absorbs that.
                BeginInvoke(new Action<RunWorkerCompletedEventArgs>(OnBackgroundWorkerFinished), e);
            }
            catch
            {
                // Ignore. Form could be closing.
            }
        }

        /// <summary>
        /// Ok, the barcode reading process is completed, we can safely close the dialog.
        /// </summary>
        /// <param name="completedEventArgs"></param>
        private void OnBackgroundWorkerFinished(RunWorkerCompletedEventArgs completedEventArgs)
        {
            // OK is set however the worker ended, so StartCamera can return true while GetData is
            // empty.
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        /// <summary>
        /// Form closing event handler.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // The event is signalled first so StopDecoding does not block closing for
                // SCAN_DELAY.
                _synchronizationEvent.Set();

                StopDecoding();
                // The worker is stopped before the manager it reads frames from is disposed.
                _touchlessLibManager.Dispose();
            }
            finally
            {
                base.OnClosing(e);
            }
        }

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
            this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxPreview
            // 
            this.pictureBoxPreview.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pictureBoxPreview.Location = new System.Drawing.Point(15, 12);
            this.pictureBoxPreview.Name = "pictureBoxPreview";
            this.pictureBoxPreview.Size = new System.Drawing.Size(760, 519);
            this.pictureBoxPreview.TabIndex = 0;
            this.pictureBoxPreview.TabStop = false;
            // 
            // progressBar
            // 
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar.Location = new System.Drawing.Point(0, 537);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(784, 24);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 1;
            // 
            // QRCodeCameraScanner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.pictureBoxPreview);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QRCodeCameraScanner";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Giro-Code erfassen";
            this.Load += new System.EventHandler(this.QRCodeCameraScanner_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion
}
