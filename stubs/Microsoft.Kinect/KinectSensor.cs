// Stand-in for the Kinect for Windows SDK 2.0 sensor: there is no device here, so the default
// sensor replays the recording named by the environment variable KINECT_RECORDING (the README
// gives its format), 30 frames a second. Only the members the form uses are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Kinect {
    [Flags]
    public enum FrameSourceTypes {
        Color = 1,
        /// <summary>
        /// The SDK's FrameSourceTypes also has depth, infrared and other sources; this one has only
        /// the two the replay supplies.
        /// </summary>
        Body = 2
    }

    /// <summary>
    /// The SDK can also convert to Rgba, Yuv, Bayer and Yuy2; this stub has only Bgra.
    /// </summary>
    public enum ColorImageFormat {
        Bgra
    }

    public class KinectSensor {
        private readonly List<RecordedFrame> frames;
        private readonly List<MultiSourceFrameReader> readers = new List<MultiSourceFrameReader>();
        private Timer timer;
        private int next;

        private KinectSensor(List<RecordedFrame> frames) {
            this.frames = frames;
        }

        public static KinectSensor GetDefault() {
            string path = Environment.GetEnvironmentVariable("KINECT_RECORDING");
            // The SDK's GetDefault returns a sensor even with no device attached; this stub throws
            // instead when the variable is unset or empty.
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("No Kinect: KINECT_RECORDING names no recording.");
            return new KinectSensor(RecordedFrame.ReadAll(path));
        }

        public bool IsOpen { get; private set; }

        public BodyFrameSource BodyFrameSource { get; } = new BodyFrameSource();

        public ColorFrameSource ColorFrameSource { get; } = new ColorFrameSource();

        /// <summary>
        /// Replays the recording from its first frame, on the thread that opens the sensor.
        /// </summary>
        public void Open() {
            if (timer == null) {
                timer = new Timer { Interval = 1000 / 30 };
                timer.Tick += (sender, e) => {
                    // After the last recorded line no more frames arrive, while a real sensor
                    // keeps sending them until it is closed.
                    if (next < frames.Count) {
                        RecordedFrame frame = frames[next++];
                        foreach (MultiSourceFrameReader reader in readers)
                            reader.Raise(frame);
                    }
                };
            }
            next = 0;
            IsOpen = true;
            timer.Start();
        }

        public void Close() {
            IsOpen = false;
            timer?.Stop();
        }

        public MultiSourceFrameReader OpenMultiSourceFrameReader(FrameSourceTypes types) {
            var reader = new MultiSourceFrameReader(types);
            readers.Add(reader);
            return reader;
        }
    }

    public class BodyFrameSource {
        public int BodyCount => 6;
    }

    public class ColorFrameSource {
        public FrameDescription FrameDescription { get; } = FrameDescription.Color;
    }

    public class FrameDescription {
        internal static readonly FrameDescription Color = new FrameDescription { Width = 1920, Height = 1080 };

        public int Width { get; private set; }

        public int Height { get; private set; }
    }

    /// <summary>
    /// One line of a recording: a colour image (null for none) and the bodies (null for no body
    /// frame).
    /// </summary>
    internal class RecordedFrame {
        internal byte[] Pixels;
        internal Body[] Bodies;

        internal static List<RecordedFrame> ReadAll(string path) {
            var frames = new List<RecordedFrame>();
            var images = new Dictionary<string, byte[]>();
            string[] lines = File.ReadAllLines(path);
            for (int n = 0; n < lines.Length; n++) {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                try {
                    string[] fields = line.Split('|');
                    string image = fields[0].Trim();
                    var frame = new RecordedFrame();
                    if (image != "-") {
                        string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), image);
                        if (!images.ContainsKey(file))
                            images[file] = ReadImage(file);
                        frame.Pixels = images[file];
                    }
                    if (fields.Length > 1)
                        frame.Bodies = fields.Skip(1).Where(f => f.Trim().Length > 0).Select(ReadBody).ToArray();
                    frames.Add(frame);
                }
                catch (Exception e) {
                    throw new InvalidDataException(path + ", line " + (n + 1) + ": " + e.Message, e);
                }
            }
            return frames;
        }

        private static byte[] ReadImage(string file) {
            using (FileStream stream = File.OpenRead(file))
            using (var bitmap = new Bitmap(stream)) {
                FrameDescription size = FrameDescription.Color;
                if (bitmap.Width != size.Width || bitmap.Height != size.Height)
                    throw new InvalidDataException(file + " is " + bitmap.Width + " x " + bitmap.Height +
                        ", not " + size.Width + " x " + size.Height + ".");
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, size.Width, size.Height),
                    ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] pixels = new byte[size.Width * size.Height * 4];
                Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                bitmap.UnlockBits(data);
                return pixels;
            }
        }

        /// <summary>
        /// Reads "trackingId tracked|untracked x,y,z ..." with the joints in JointType order.
        /// </summary>
        private static Body ReadBody(string field) {
            string[] words = field.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || words.Length > 2 + 25 || (words[1] != "tracked" && words[1] != "untracked"))
                throw new FormatException("A body is '<trackingId> <tracked|untracked>' and at most 25 joints 'x,y,z'.");
            var joints = new Dictionary<JointType, Joint>();
            for (int i = 2; i < words.Length; i++) {
                float[] xyz = words[i].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                if (xyz.Length != 3)
                    throw new FormatException("A joint is 'x,y,z', not '" + words[i] + "'.");
                joints[(JointType)(i - 2)] = new Joint { Position = new CameraSpacePoint { X = xyz[0], Y = xyz[1], Z = xyz[2] } };
            }
            return new Body {
                TrackingId = ulong.Parse(words[0], CultureInfo.InvariantCulture),
                IsTracked = words[1] == "tracked",
                Joints = joints
            };
        }
    }
}
