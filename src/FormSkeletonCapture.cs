/*
 * Records skeleton joint positions and downsampled color video from a Kinect sensor, then saves
 * both to disk. On the first activation the form opens the default sensor and a combined
 * color-and-body reader, so frames begin arriving at once. Each frame handler appends one text
 * line for the first tracked person and keeps every second color frame as a small bitmap. Start
 * clears that shared state and reopens the sensor, Stop closes it, and Save writes the text and
 * the collected bitmaps. updateKinectStatus keeps the buttons consistent with whether the sensor
 * exists and is open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Accord.Video.FFMPEG;
using Microsoft.Kinect;

namespace WindowsFormsApplication1 {
    public partial class FormSkeletonCapture : Form {
        KinectSensor kinectSensor = null;
        BodyFrameReader bodyFrameReader = null;
        ColorFrameReader colorFrameReader = null;
        MultiSourceFrameReader multiSourceFrameReader = null;

        /// <summary>
        /// Holds -1 until a body with a nonzero tracking id is seen; after that, only that body is
        /// recorded. The id is cast from the SDK's unsigned value to int for both storing and
        /// comparing.
        /// </summary>
        private int capturedPersonID = -1;
        /// <summary>
        /// Accumulated pose text, one line per recorded frame; lineCounter counts those lines for
        /// the file header.
        /// </summary>
        private string lines = "";
        /// <summary>
        /// Downsampled color frames owned by the form; Start disposes them before replacing the
        /// list.
        /// </summary>
        private List<Bitmap> images = new List<Bitmap>();
        private int lineCounter = 0;

        /// <summary>
        /// Divides both color dimensions, so a frame 1920 wide becomes 384 wide in the saved video.
        /// </summary>
        private const int reduceCoef = 5;

        public FormSkeletonCapture() {
            InitializeComponent();

            this.textBoxFileName.Text = "01";
            this.textBoxDirectoryPath.Text = "C:\\temp\\";
        }

        private void updateKinectStatus() {
            bool isKinectAvailable = kinectSensor != null;
            bool isKinectRunning = isKinectAvailable && kinectSensor.IsOpen;

            // Save is enabled only while the sensor exists and is closed, so the recorded data
            // cannot change while they are written.
            this.buttonStart.Enabled = isKinectAvailable && !isKinectRunning;
            this.buttonStop.Enabled = isKinectAvailable && isKinectRunning;
            this.textBoxFileName.Enabled = !isKinectRunning;
            this.textBoxDirectoryPath.Enabled = !isKinectRunning;
            this.buttonSave.Enabled = isKinectAvailable && !isKinectRunning;

            this.labelStatus.Text = "Status: ";
            if (isKinectRunning) {
                this.labelStatus.Text += "Running";
            }
            else {
                this.labelStatus.Text += "Stopped";
            }

            this.labelTrackingStatus.Text = "";
        }

        /// <summary>
        /// Relies on this button being enabled only when kinectSensor is not null, which
        /// updateKinectStatus ensures.
        /// </summary>
        private void buttonStart_Click(System.Object sender, EventArgs e) {
            this.capturedPersonID = -1;
            this.lines = "";
            foreach (Bitmap image in this.images) {
                image.Dispose();
            }
            this.images = new List<Bitmap>();
            this.lineCounter = 0;
            this.videoFrameCounter = 0;

            this.kinectSensor.Open();
            this.updateKinectStatus();
        }

        private void buttonStop_Click(System.Object sender, EventArgs e) {
            this.kinectSensor.Close();
            this.updateKinectStatus();
        }

        /// <summary>
        /// Runs for each combined frame; a null frame or body frame ends the call without recording
        /// anything.
        /// </summary>
        private void KinectAllFramesReady(System.Object sender, MultiSourceFrameArrivedEventArgs e) {
            MultiSourceFrame reference = e.FrameReference.AcquireFrame();
            if (reference == null) return;

            // One body frame
            using (BodyFrame bodyFrame = reference.BodyFrameReference.AcquireFrame()) {
                if (bodyFrame == null) {
                    this.labelTrackingStatus.Text = "Tracking status: Undefined skeleton frame";
                    return;
                }

                // BodyCount sizes the array, and GetAndRefreshBodyData fills one slot per possible
                // body.
                Body[] bodies = new Body[this.kinectSensor.BodyFrameSource.BodyCount];
                bodyFrame.GetAndRefreshBodyData(bodies);


                foreach (Body body in bodies) {
                    // Id 0 marks an empty slot; the first nonzero id seen becomes the captured
                    // person for the rest of the run.
                    if (body.TrackingId != 0) {
                        if (this.capturedPersonID == -1)
                            this.capturedPersonID = (int)body.TrackingId;
                    }
                    else
                        continue;

                    if (this.capturedPersonID == (int)body.TrackingId) {
                        if (!body.IsTracked) {
                            this.labelTrackingStatus.Text = "Tracking status: Not tracked";
                            continue;
                        }

                        this.labelTrackingStatus.Text = "Tracking status: Tracked";

                        this.lineCounter++;
                        // One slot per joint, indexed by the joint type's integer value; joints
                        // the body does not report leave their slot null, which prints as empty
                        // text.
                        string[] lineParts = new string[25];

                        foreach (KeyValuePair<JointType, Joint> joint in body.Joints) {
                            // Invariant culture keeps '.' as the decimal separator, so the ", "
                            // and "; " separators stay unambiguous.
                            lineParts[Convert.ToInt32(joint.Key)] =
                                joint.Value.Position.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " +
                                joint.Value.Position.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " +
                                joint.Value.Position.Z.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        // Produces 25 "x, y, z" groups joined by "; ", ending in a newline.
                        for (int i = 0; i < lineParts.Length; i++) {
                            this.lines += lineParts[i] +
                                (i < lineParts.Length - 1 ? "; " : "");
                        }
                        this.lines += "\n";
                        
                        // Color is taken only when a pose line was written, so video frames follow
                        // the pose lines.
                        ColorFrame color_frame = reference.ColorFrameReference.AcquireFrame();
                        if (color_frame != null) {
                            videoFrameCounter++;
                            // Only even counts are kept, so every second color frame is stored.
                            if (videoFrameCounter % 2 == 0) {
                                int w = color_frame.FrameDescription.Width;
                                int h = color_frame.FrameDescription.Height;
                                int reducedWidth = w / reduceCoef;
                                int reducedHeight = h / reduceCoef;
                                var bitmap = new Bitmap(reducedWidth, reducedHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                                byte[] pixels = new byte[w * h * (System.Windows.Media.PixelFormats.Bgra32.BitsPerPixel) / 8];

                                color_frame.CopyConvertedFrameDataToArray(pixels, ColorImageFormat.Bgra);

                                byte[] reducedPixels = new byte[reducedWidth * reducedHeight
                                                                * (System.Windows.Media.PixelFormats.Bgra32.BitsPerPixel) / 8];

                                int channelCount = 4;
                                // Nearest-neighbour reduction takes the top-left pixel of each 5x5
                                // block. For example, with a reduced width above 2, i = 9 gives
                                // pixel 2, channel 1, row 0, column 2, read from source index (0 +
                                // 2*5)*4 + 1 = 41.
                                for (int i = 0; i < reducedPixels.Length; i++) {
                                    int pixel = i / channelCount;
                                    int channel = i % channelCount;
                                    int row = pixel / reducedWidth;
                                    int column = pixel % reducedWidth;
                                    reducedPixels[i] = pixels[(row * reduceCoef * w + column * reduceCoef) * channelCount + channel];
                                }

                                var bitmapData = bitmap.LockBits(
                                   new Rectangle(0, 0, reducedWidth, reducedHeight),
                                   System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                   bitmap.PixelFormat);

                                // A straight copy works because 32-bit rows have no padding, so
                                // the stride equals reducedWidth * 4. The BGRA byte order matches
                                // the bitmap's memory layout, and Format32bppRgb ignores the alpha
                                // byte.
                                System.Runtime.InteropServices.Marshal.Copy(reducedPixels, 0, bitmapData.Scan0,
                                     reducedWidth * reducedHeight *
                                     (System.Windows.Media.PixelFormats.Bgra32.BitsPerPixel / 8));

                                bitmap.UnlockBits(bitmapData);

                                this.images.Add(bitmap);
                            }

                            // The color frame is not in a using block, so it is disposed here to
                            // release it back to the reader.
                            color_frame.Dispose();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Activated fires every time the form regains focus; this flag limits sensor setup to the
        /// first time.
        /// </summary>
        private bool alreadyActivated = false;
        private int videoFrameCounter = 0;
        private void FormSkeletonCapture_Activated(Object sender, EventArgs e) {
            if (this.alreadyActivated) return;
            this.alreadyActivated = true;

            try {
                kinectSensor = KinectSensor.GetDefault();
                // Opening here means capture starts with no Start click, and updateKinectStatus
                // then shows Running.
                this.kinectSensor.Open();

                multiSourceFrameReader = this.kinectSensor.OpenMultiSourceFrameReader(
                    FrameSourceTypes.Color | FrameSourceTypes.Body);

                multiSourceFrameReader.MultiSourceFrameArrived += this.KinectAllFramesReady;

                this.labelSensorInfo.Text = "Kinect device is connected";
            }
            catch (System.Exception ex) {
                // If setup fails, kinectSensor may stay null, which leaves Start, Stop and Save
                // disabled.
                this.labelSensorInfo.Text = ex.Message;
            }

            this.updateKinectStatus();
        }

        private void buttonSave_Click(System.Object sender, EventArgs e) {
            // The directory and file name are joined directly, so the directory text needs a
            // trailing separator, as in the default "C:\temp\".
            StreamWriter sw = new StreamWriter(this.textBoxDirectoryPath.Text +
                this.textBoxFileName.Text + ".data");

            // Header is the object key line with the file name, then "<line count>;
            // mcdr.objects.ObjectMocapPose", followed by the pose lines.
            sw.WriteLine(
                "#objectKey messif.objects.keys.AbstractObjectKey " +
                this.textBoxFileName.Text + "\n" +
                this.lineCounter.ToString() + "; mcdr.objects.ObjectMocapPose\n" +
                this.lines);

            sw.Close();


            var writer = new VideoFileWriter();
            // create new video file
            writer.Open(this.textBoxDirectoryPath.Text +
                this.textBoxFileName.Text + ".avi",
                this.kinectSensor.ColorFrameSource.FrameDescription.Width / reduceCoef,
                this.kinectSensor.ColorFrameSource.FrameDescription.Height / reduceCoef,
                15, VideoCodec.MJPEG);

            foreach (Bitmap image in images) {
                writer.WriteVideoFrame(image);
            }
            writer.Close();

            System.Windows.Forms.MessageBox.Show("Captured person saved.");
        }

        private void textBoxFileName_Leave(System.Object sender, System.EventArgs e) {
            // Blank or whitespace text shows a message and puts focus back, so the field cannot be
            // left empty this way.
            if (string.IsNullOrWhiteSpace(this.textBoxFileName.Text)) {
                System.Windows.Forms.MessageBox.Show("Invalid file name!");
                this.textBoxFileName.Focus();
                return;
            }
            return;
        }

        private void textBoxDirectoryPath_Leave(System.Object sender, System.EventArgs e) {
            // Same blank check as the file name field, including the same message text.
            if (string.IsNullOrWhiteSpace(this.textBoxDirectoryPath.Text)) {
                System.Windows.Forms.MessageBox.Show("Invalid file name!");
                this.textBoxDirectoryPath.Focus();
                return;
            }
            return;
        }

        private void FormSkeletonCapture_FormClosed(System.Object sender, FormClosedEventArgs e) {
            // Checking for null covers the case where setup in Activated failed.
            if (kinectSensor != null && kinectSensor.IsOpen) {
                kinectSensor.Close();
            }
        }
    }
}
