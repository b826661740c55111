// Plain stand-in for the TouchlessLib webcam library (a device): its cameras are the image
// files (.png, .jpg, .bmp) of the folder named by the environment variable TOUCHLESS_CAMERA_DIR,
// and each frame of a camera is its file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace TouchlessLib
{
    public class CameraEventArgs : EventArgs
    {
        public Bitmap Image { get; internal set; }
    }

    public class Camera
    {
        private readonly string fileName;

        internal Camera(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// In this stub the event is raised only from GetCurrentImage, unlike TouchlessLib, which
        /// raises it for each frame the running camera captures.
        /// </summary>
        public event EventHandler<CameraEventArgs> OnImageCaptured;

        /// <summary>
        /// These sizes are only stored in this stub, and a frame keeps its file's size, unlike
        /// TouchlessLib, which asks the camera for that resolution.
        /// </summary>
        public int CaptureWidth { get; set; }
        public int CaptureHeight { get; set; }

        public Bitmap GetCurrentImage()
        {
            Bitmap frame;
            using (Image image = Image.FromFile(fileName))
            {
                frame = new Bitmap(image);
            }
            OnImageCaptured?.Invoke(this, new CameraEventArgs { Image = frame });
            return frame;
        }

        public override string ToString() => Path.GetFileName(fileName);
    }

    public class CameraCollection : IEnumerable
    {
        internal readonly List<Camera> Items = new List<Camera>();

        public int Count => Items.Count;

        public Camera this[int index] => Items[index];

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class TouchlessMgr : IDisposable
    {
        public TouchlessMgr()
        {
            string folder = Environment.GetEnvironmentVariable("TOUCHLESS_CAMERA_DIR");
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                string[] kinds = { ".png", ".jpg", ".bmp" };
                foreach (string file in Directory.GetFiles(folder).Where(f => kinds.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f))
                {
                    Cameras.Items.Add(new Camera(file));
                }
            }
        }

        public CameraCollection Cameras { get; } = new CameraCollection();
        public Camera CurrentCamera { get; set; }

        public void Dispose()
        {
            CurrentCamera = null;
        }
    }
}
