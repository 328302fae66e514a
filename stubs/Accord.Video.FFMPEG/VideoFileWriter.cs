// Replacement for Accord.Video.FFMPEG's VideoFileWriter, whose native build does not load under
// Mono: it hands the frames to Debian's ffmpeg program, which encodes them into the file.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Accord.Video.FFMPEG {
    /// <summary>
    /// Accord's VideoCodec has many codecs; this stub has only MJPEG, whose lowercased name is
    /// passed to ffmpeg as the encoder.
    /// </summary>
    public enum VideoCodec {
        MJPEG
    }

    public class VideoFileWriter {
        private Process ffmpeg;
        private Task<string> errors;
        private int width;
        private int height;

        public void Open(string fileName, int width, int height, int frameRate, VideoCodec codec) {
            this.width = width;
            this.height = height;
            // ffmpeg reads raw BGRA frames of this size and rate from its standard input.
            var info = new ProcessStartInfo("ffmpeg",
                "-y -loglevel error -f rawvideo -pix_fmt bgra -s " + width + "x" + height +
                " -framerate " + frameRate + " -i - -c:v " + codec.ToString().ToLowerInvariant() +
                " -f avi \"" + fileName + "\"") {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true
            };
            ffmpeg = Process.Start(info);
            errors = ffmpeg.StandardError.ReadToEndAsync();
        }

        public void WriteVideoFrame(Bitmap frame) {
            if (frame.Width != width || frame.Height != height)
                throw new ArgumentException("The frame is " + frame.Width + "x" + frame.Height +
                    ", the video " + width + "x" + height + ".");

            BitmapData data = frame.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[width * height * 4];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            frame.UnlockBits(data);
            ffmpeg.StandardInput.BaseStream.Write(pixels, 0, pixels.Length);
        }

        public void Close() {
            ffmpeg.StandardInput.Close();
            ffmpeg.WaitForExit();
            if (ffmpeg.ExitCode != 0)
                throw new IOException("ffmpeg failed: " + errors.Result);
        }
    }
}
