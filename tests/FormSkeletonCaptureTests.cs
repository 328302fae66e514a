/*
 * Each test writes a recording and a matching 1920 x 1080 image into a fresh temporary folder,
 * starts the form on that recording, and pumps the Windows Forms message loop until the form has
 * reacted. Controls are found by name and driven through Text, Focus and PerformClick. The tests
 * then check labels, message boxes and the saved .data text, and check the .avi file with the
 * external ffprobe and ffmpeg programs. xUnit builds a new instance for every test, and Dispose
 * closes the form, restores the culture and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Kinect;
using WindowsFormsApplication1;
using Xunit;

/// <summary>
/// Drives the real form, as Program shows it, with the Kinect stand-in replaying a recording that
/// each test writes. Runs under Mono in Xvfb with a window manager, which Form.Activated needs.
/// </summary>
public class FormSkeletonCaptureTests : IDisposable {
    // Person 5 is locked, person 7 ignored; the untracked frame adds no line, the frame without
    // colour adds a line but no image, and the last frame, which has no body frame, marks the end.
    private const string Recording =
        "img.png|\n" +
        "img.png|5 tracked 1.5,2,3 4,5,6|7 tracked 9,9,9\n" +
        "img.png|7 tracked 9,9,9|5 untracked\n" +
        "-|5 tracked -1,0,2\n" +
        "img.png|5 tracked 7,8,9\n" +
        "img.png|5 tracked 1,1,1\n" +
        "img.png\n";

    /// <summary>
    /// A random folder per instance keeps tests apart; the trailing slash lets file names be
    /// appended by plain concatenation, and the same string is typed into the form's directory box.
    /// </summary>
    private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
    /// <summary>
    /// CurrentCulture belongs to the thread, so the German culture one test sets would outlive it
    /// unless Dispose restores this value.
    /// </summary>
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;
    private FormSkeletonCapture form;

    public FormSkeletonCaptureTests() {
        Directory.CreateDirectory(directory);
        File.WriteAllText(directory + "recording.txt", Recording);
        // Only the pixels at multiples of 5 are white, so a frame shrunk by the rule is all white.
        using (var image = new Bitmap(1920, 1080)) {
            using (Graphics graphics = Graphics.FromImage(image))
                graphics.Clear(Color.Black);
            for (int y = 0; y < 1080; y += 5)
                for (int x = 0; x < 1920; x += 5)
                    image.SetPixel(x, y, Color.White);
            image.Save(directory + "img.png");
        }
    }

    /// <summary>
    /// form stays null when a test fails before Start.
    /// </summary>
    public void Dispose() {
        form?.Close();
        CultureInfo.CurrentCulture = culture;
        Directory.Delete(directory, true);
    }

    /// <summary>
    /// Builds one expected pose line of 25 joint fields joined by "; ", with empty fields for
    /// missing joints: Line("-1, 0, 2") is "-1, 0, 2", then 24 times "; ", then a newline. More
    /// than 25 joints throws, since Repeat gets a negative count.
    /// </summary>
    private static string Line(params string[] joints) {
        return string.Join("; ", joints.Concat(Enumerable.Repeat("", 25 - joints.Length))) + "\n";
    }

    private static string Expected(string name) {
        return "#objectKey messif.objects.keys.AbstractObjectKey " + name + "\n" +
            "4; mcdr.objects.ObjectMocapPose\n" +
            Line("1.5, 2, 3", "4, 5, 6") + Line("-1, 0, 2") + Line("7, 8, 9") + Line("1, 1, 1") + "\n";
    }

    /// <summary>
    /// Searches nested controls too; Single throws unless exactly one control has the name, and the
    /// cast throws on another control type.
    /// </summary>
    private T Find<T>(string name) where T : Control {
        return (T)form.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// DoEvents runs the sensor's timer ticks and the form's events on this test thread; the sleep
    /// keeps the loop from spinning, and the assertion fails the test after 20 seconds.
    /// </summary>
    private static void Pump(Func<bool> done) {
        var watch = Stopwatch.StartNew();
        while (!done()) {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// The variable is set before the form exists, since the stub's GetDefault reads it on each
    /// call; null removes it, which makes GetDefault throw.
    /// </summary>
    private void Start(string recording) {
        Environment.SetEnvironmentVariable("KINECT_RECORDING", recording);
        form = new FormSkeletonCapture();
        form.Show();
        Pump(() => Find<Label>("labelSensorInfo").Text != "labelSensorInfo");
    }

    /// <summary>
    /// At 33 ms a tick, the seven recording lines take roughly a quarter of a second.
    /// </summary>
    private void Play() {
        Pump(() => Find<Label>("labelTrackingStatus").Text == "Tracking status: Undefined skeleton frame");
    }

    /// <summary>
    /// Runs the action and returns the text of each message box it shows, closing each one.
    /// </summary>
    private static List<string> Messages(Action action) {
        var messages = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        // A message box runs its own modal loop, so this timer keeps ticking while action blocks
        // and can read and close each box; every open form but the main one counts as a box, and
        // ToList is needed because closing changes OpenForms.
        timer.Tick += (sender, e) => {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is FormSkeletonCapture)).ToList()) {
                // Mono's message box keeps its text in this field.
                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Close();
            }
        };
        timer.Start();
        action();
        timer.Dispose();
        return messages;
    }

    private void Save(string name) {
        Find<TextBox>("textBoxDirectoryPath").Text = directory;
        Find<TextBox>("textBoxFileName").Text = name;
        Assert.Equal(new[] { "Captured person saved." }, Messages(Find<Button>("buttonSave").PerformClick));
    }

    private static string Run(string program, string arguments) {
        var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        // Reading all output before WaitForExit keeps a full pipe from blocking the child; Trim
        // drops the trailing newline.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output.Trim();
    }

    [Fact]
    public void StartOpensTheSensorOrShowsWhyNot() {
        Start(directory + "recording.txt");
        Assert.Equal("Kinect device is connected", Find<Label>("labelSensorInfo").Text);
        Assert.Equal("Status: Running", Find<Label>("labelStatus").Text);
        Assert.False(Find<Button>("buttonStart").Enabled);
        Assert.True(Find<Button>("buttonStop").Enabled);
        Assert.False(Find<Button>("buttonSave").Enabled);
        Assert.False(Find<TextBox>("textBoxFileName").Enabled);
        Assert.Equal("01", Find<TextBox>("textBoxFileName").Text);
        Assert.Equal("C:\\temp\\", Find<TextBox>("textBoxDirectoryPath").Text);
        // Closed here because the next Start overwrites form, and Dispose closes only the last
        // one.
        form.Close();

        Start(null);
        Assert.Equal("No Kinect: KINECT_RECORDING names no recording.", Find<Label>("labelSensorInfo").Text);
        Assert.False(Find<Button>("buttonStart").Enabled);
        Assert.False(Find<Button>("buttonStop").Enabled);
    }

    [Fact]
    public void CaptureStopAndSaveWriteTheLockedPersonsFramesAndVideo() {
        // The file keeps decimal points where the culture writes commas.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Start(directory + "recording.txt");
        Play();
        Find<Button>("buttonStop").PerformClick();
        Assert.Equal("Status: Stopped", Find<Label>("labelStatus").Text);
        Assert.True(Find<Button>("buttonStart").Enabled);
        Assert.Equal("", Find<Label>("labelTrackingStatus").Text);
        Save("run");

        // Below, ffprobe must report 384 x 216, that is 1920 x 1080 shrunk by 5 each way, at 15
        // frames a second, with one frame read.
        Assert.Equal(Expected("run"), File.ReadAllText(directory + "run.data"));
        // Of the three colour frames taken, the second is kept.
        Assert.Equal("mjpeg,384,216,15/1,1", Run("ffprobe", "-v error -count_frames -show_entries " +
            "stream=codec_name,width,height,r_frame_rate,nb_read_frames -of csv=p=0 " + directory + "run.avi"));
    }

    /// <summary>
    /// The image is white only where x and y are multiples of 5, so a frame is all white only if
    /// each 5 x 5 block keeps its top-left pixel; the threshold of 200 allows for MJPEG's lossy
    /// coding.
    /// </summary>
    [Fact]
    public void ShrinkingKeepsTheTopLeftPixelOfEachBlock() {
        Start(directory + "recording.txt");
        Play();
        Find<Button>("buttonStop").PerformClick();
        Save("run");

        Run("ffmpeg", "-v error -i " + directory + "run.avi " + directory + "frame.png");
        using (var frame = new Bitmap(directory + "frame.png"))
            for (int y = 0; y < frame.Height; y++)
                for (int x = 0; x < frame.Width; x++)
                    Assert.True(frame.GetPixel(x, y).R > 200, "pixel " + x + ", " + y + " is not white");
    }

    /// <summary>
    /// Playing the recording twice must give the data of one run and a video of one frame, not two,
    /// so the second Start discards the first run.
    /// </summary>
    [Fact]
    public void StartAgainClearsTheLastRun() {
        Start(directory + "recording.txt");
        Play();
        Find<Button>("buttonStop").PerformClick();
        Find<Button>("buttonStart").PerformClick();
        Assert.Equal("Status: Running", Find<Label>("labelStatus").Text);
        Play();
        Find<Button>("buttonStop").PerformClick();
        Save("again");

        Assert.Equal(Expected("again"), File.ReadAllText(directory + "again.data"));
        Assert.Equal("1", Run("ffprobe", "-v error -count_frames -show_entries stream=nb_read_frames -of csv=p=0 " + directory + "again.avi"));
    }

    [Fact]
    public void EachSaveWritesOneHeader() {
        Start(directory + "recording.txt");
        Play();
        Find<Button>("buttonStop").PerformClick();
        Save("first");
        Save("second");

        // The second file carries its own name in a single header, with the same four poses, so a
        // save neither repeats the header nor drops the captured frames.
        Assert.Equal(Expected("second"), File.ReadAllText(directory + "second.data"));
    }

    [Fact]
    public void LeavingAnEmptyBoxShowsInvalidFileNameAndKeepsTheFocus() {
        Start(directory + "recording.txt");
        Find<Button>("buttonStop").PerformClick();
        foreach (string name in new[] { "textBoxFileName", "textBoxDirectoryPath" }) {
            TextBox box = Find<TextBox>(name);
            box.Focus();
            // A single space counts as empty; moving the focus to Save leaves the box, and the
            // form answers with the message and keeps the focus.
            box.Text = " ";
            Assert.Equal(new[] { "Invalid file name!" }, Messages(() => Find<Button>("buttonSave").Focus()));
            Assert.True(box.Focused);
            // Refilled so this box passes its own check while the next one is tested.
            box.Text = "x";
        }
    }

    [Fact]
    public void ClosingTheWindowClosesTheSensor() {
        Start(directory + "recording.txt");
        // Reads the form's private kinectSensor field; if the field is renamed, GetField returns
        // null and the test fails.
        var sensor = (KinectSensor)typeof(FormSkeletonCapture).GetField("kinectSensor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        Assert.True(sensor.IsOpen);
        form.Close();
        Assert.False(sensor.IsOpen);
    }
}
