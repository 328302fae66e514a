// Stand-in for the Kinect for Windows SDK 2.0 frames and readers: each arrival hands on one line
// of the recording that KinectSensor replays. Only the members the form uses are here.
using System;
using System.Collections.Generic;

namespace Microsoft.Kinect {
    public class MultiSourceFrameReader {
        private readonly FrameSourceTypes types;

        internal MultiSourceFrameReader(FrameSourceTypes types) {
            this.types = types;
        }

        public event EventHandler<MultiSourceFrameArrivedEventArgs> MultiSourceFrameArrived;

        internal void Raise(RecordedFrame recorded) {
            var frame = new MultiSourceFrame {
                BodyFrameReference = new FrameReference<BodyFrame>(
                    types.HasFlag(FrameSourceTypes.Body) && recorded.Bodies != null ? new BodyFrame(recorded.Bodies) : null),
                ColorFrameReference = new FrameReference<ColorFrame>(
                    types.HasFlag(FrameSourceTypes.Color) && recorded.Pixels != null ? new ColorFrame(recorded.Pixels) : null)
            };
            MultiSourceFrameArrived?.Invoke(this, new MultiSourceFrameArrivedEventArgs {
                FrameReference = new FrameReference<MultiSourceFrame>(frame)
            });
        }
    }

    // The form declares readers of these two types but opens only the multi-source one.
    public class BodyFrameReader {
    }

    public class ColorFrameReader {
    }

    public class MultiSourceFrameArrivedEventArgs : EventArgs {
        public FrameReference<MultiSourceFrame> FrameReference { get; internal set; }
    }

    public class FrameReference<TFrame> {
        private readonly TFrame frame;

        internal FrameReference(TFrame frame) {
            this.frame = frame;
        }

        /// <summary>
        /// The frame, or null where the recording has none of this kind.
        /// </summary>
        public TFrame AcquireFrame() {
            return frame;
        }
    }

    public class MultiSourceFrame {
        public FrameReference<BodyFrame> BodyFrameReference { get; internal set; }

        public FrameReference<ColorFrame> ColorFrameReference { get; internal set; }
    }

    public class BodyFrame : IDisposable {
        private readonly Body[] bodies;

        internal BodyFrame(Body[] bodies) {
            this.bodies = bodies;
        }

        /// <summary>
        /// Fills every slot: the recorded bodies in order, then empty ones (TrackingId 0).
        /// </summary>
        public void GetAndRefreshBodyData(IList<Body> bodies) {
            for (int i = 0; i < bodies.Count; i++) {
                Body recorded = i < this.bodies.Length ? this.bodies[i] : new Body();
                if (bodies[i] == null)
                    bodies[i] = new Body();
                bodies[i].TrackingId = recorded.TrackingId;
                bodies[i].IsTracked = recorded.IsTracked;
                bodies[i].Joints = recorded.Joints;
            }
        }

        public void Dispose() {
        }
    }

    public class ColorFrame : IDisposable {
        private readonly byte[] pixels;

        internal ColorFrame(byte[] pixels) {
            this.pixels = pixels;
        }

        public FrameDescription FrameDescription => FrameDescription.Color;

        /// <summary>
        /// Copies the frame's pixels as BGRA bytes, the one format the recording holds.
        /// </summary>
        public void CopyConvertedFrameDataToArray(byte[] frameData, ColorImageFormat colorFormat) {
            Buffer.BlockCopy(pixels, 0, frameData, 0, pixels.Length);
        }

        public void Dispose() {
        }
    }

    public class Body {
        internal Body() {
        }

        public ulong TrackingId { get; internal set; }

        public bool IsTracked { get; internal set; }

        public IReadOnlyDictionary<JointType, Joint> Joints { get; internal set; } = new Dictionary<JointType, Joint>();
    }

    public struct Joint {
        public CameraSpacePoint Position;
    }

    public struct CameraSpacePoint {
        public float X;
        public float Y;
        public float Z;
    }

    public enum JointType {
        SpineBase, SpineMid, Neck, Head,
        ShoulderLeft, ElbowLeft, WristLeft, HandLeft,
        ShoulderRight, ElbowRight, WristRight, HandRight,
        HipLeft, KneeLeft, AnkleLeft, FootLeft,
        HipRight, KneeRight, AnkleRight, FootRight,
        SpineShoulder, HandTipLeft, ThumbLeft, HandTipRight, ThumbRight
    }
}
