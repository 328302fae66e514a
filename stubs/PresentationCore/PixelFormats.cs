// Stand-in for WPF's PresentationCore, which Mono does not have: only the pixel format member
// that the form reads.
namespace System.Windows.Media {
    public struct PixelFormat {
        public PixelFormat(int bitsPerPixel) {
            BitsPerPixel = bitsPerPixel;
        }

        public int BitsPerPixel { get; }
    }

    public static class PixelFormats {
        public static PixelFormat Bgra32 { get; } = new PixelFormat(32);
    }
}
