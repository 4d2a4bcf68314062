using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AlbumDownloader.Tests
{
    // Starts stubs/PicasaWeb as README does, on a free port of this machine, with the albums that
    // the tests make, and points the program's web requests at it as their proxy.
    public class StandIn : IDisposable
    {
        public readonly string Albums = Path.Combine(Path.GetTempPath(), "albumdownloader-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public StandIn()
        {
            Directory.CreateDirectory(Albums);
            // The download tests find their output as files whose names begin with C: in the
            // current directory, so pointing it here keeps them inside the folder that Dispose
            // deletes.
            Directory.SetCurrentDirectory(Albums);
            // A month-first culture with 12-hour times: the photos' dates must not depend on it.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PicasaWeb.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Albums + "\" " + port) { UseShellExecute = false });
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            for (int i = 0; i < 300 && !Listening(port); i++)
                Thread.Sleep(100);
        }

        static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        // Draws an album of photos published at the given times, and returns the photos' files.
        public string[] Album(string user, string album, params DateTime[] published)
        {
            string dir = Path.Combine(Albums, user, album);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(Albums, user, "author.txt"), "Author " + user);
            string[] files = new string[published.Length];
            for (int i = 0; i < published.Length; i++)
            {
                files[i] = Path.Combine(dir, "p" + i.ToString("000") + (i % 2 == 0 ? ".png" : ".jpg"));
                using (Bitmap bitmap = new Bitmap(60, 40))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(Color.FromArgb(i * 3 % 256, 90, 200));
                    bitmap.Save(files[i], i % 2 == 0 ? ImageFormat.Png : ImageFormat.Jpeg);
                }
                File.SetLastWriteTimeUtc(files[i], published[i]);
            }
            return files;
        }

        public void Dispose()
        {
            process.Kill();
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(Albums, true);
        }
    }

    public class MainFormTests : IClassFixture<StandIn>, IDisposable
    {
        static readonly DateTime T0 = new DateTime(2011, 1, 7, 13, 5, 9, DateTimeKind.Utc);
        readonly StandIn standIn;
        readonly MainForm form = new MainForm();

        public MainFormTests(StandIn standIn)
        {
            this.standIn = standIn;
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        // Starts a job as a person would and pumps the form's messages until its thread has ended.
        // A message box of the job's is answered, after onDialog has run.
        void Run(Action start, Action onDialog = null)
        {
            start();
            Stopwatch time = Stopwatch.StartNew();
            HashSet<Form> answered = new HashSet<Form>();
            // Waits on form.jobThread, the thread of the last job that startJob began.
            while (form.jobThread.IsAlive)
            {
                Assert.True(time.Elapsed < TimeSpan.FromSeconds(60), "the job did not end");
                // Each form other than the main one is treated once as the job's dialog:
                // answered.Add is false for a form already seen, so a dialog that is still closing
                // is not answered twice.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && answered.Add(f)).ToArray())
                {
                    onDialog();
                    dialog.BeginInvoke(new MethodInvoker(dialog.Close));
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // One last pump handles messages posted before the thread ended, so the asserts see
            // their effect.
            Application.DoEvents();
        }

        List<string[]> List(string user, string album, Action onDialog = null)
        {
            form.albumUrlTB.Text = "https://picasaweb.google.com/photos/" + user + "/albums/" + album;
            Run(form.listBT.PerformClick, onDialog);
            return form.imageListView.Items.Cast<ListViewItem>()
                .Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToList();
        }

        [Fact]
        public void MainWindowOpensWithItsControls()
        {
            Assert.True(form.Visible);
            Assert.Equal("AlbumDownloader", form.Text);
            foreach (Control control in new Control[] { form.albumUrlTB, form.listBT, form.downloadBT, form.imageListView,
                                                        form.previewPB, form.downloadListView, form.dateFromDTP, form.summaryCB })
                Assert.True(control.Visible && form.Controls.Contains(control));
        }

        [Fact]
        public void ListingShowsAlbumInfoAndRowsInReverseFetchOrder()
        {
            string[] files = standIn.Album("1001", "501", T0, T0.AddSeconds(1), T0.AddSeconds(1), T0.AddSeconds(2));
            File.WriteAllText(files[1] + ".txt", "Zwei\nZeilen");
            List<string[]> rows = List("1001", "501");

            Assert.Equal("Author: Author 1001   User id: 1001   Album id: 501", form.albumInfoLB.Text);
            Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(r => r[0]));
            Assert.Equal(files.Reverse().Select(Path.GetFileName), rows.Select(r => r[2].Substring(r[2].LastIndexOf('/') + 1)));
            // p001 and p002 share T0+1 s. p002 is listed first but carries Seq. 2, so Seq. counts
            // equal times in fetch (file-name) order, while the rows show the reverse.
            Assert.Equal(new[] { "1", "2", "1", "1" }, rows.Select(r => r[3]));
            DateTime local = T0.AddSeconds(1).ToLocalTime();
            Assert.Equal(local.ToString("yyyy.MM.dd HH:mm:ss"), rows[1][1]);
            // rows[2] is p001, whose caption's \n comes out as \r\n.
            Assert.Equal("Zwei\r\nZeilen", rows[2][4]);
        }

        [Fact]
        public void ListingOptionsFromTillAndCount()
        {
            standIn.Album("1002", "502", T0, T0.AddSeconds(1), T0.AddSeconds(2), T0.AddSeconds(3));
            form.dateFromDTP.Value = T0.AddSeconds(1).ToLocalTime();
            form.dateFromCB.Checked = true;
            // From T0+1 s keeps only p003 and p002: a photo at exactly the From time is left out.
            Assert.Equal(new[] { "p003.jpg", "p002.png" }, List("1002", "502").Select(r => r[2].Substring(r[2].Length - 8)));

            form.dateFromCB.Checked = false;
            form.dateTillDTP.Value = T0.AddSeconds(1).ToLocalTime();
            form.dateTillCB.Checked = true;
            // Till T0+1 s keeps p001 and p000, so the Till time itself is included.
            Assert.Equal(new[] { "p001.jpg", "p000.png" }, List("1002", "502").Select(r => r[2].Substring(r[2].Length - 8)));

            form.dateTillCB.Checked = false;
            form.numNUD.Value = 3;
            form.numCB.Checked = true;
            // Count 3 keeps the first three fetched, p000 to p002, not the three newest.
            Assert.Equal(new[] { "p002.png", "p001.jpg", "p000.png" }, List("1002", "502").Select(r => r[2].Substring(r[2].Length - 8)));
        }

        [Fact]
        public void ListingPagesAnAlbumOfMoreThan80PhotosOnceAlsoAfterARetry()
        {
            // 81 photos one minute apart, so no two share a time and the last one lies past the 80
            // in the test's name.
            string[] files = standIn.Album("1003", "503", Enumerable.Range(0, 81).Select(i => T0.AddMinutes(i)).ToArray());
            // The stand-in can't put this caption in a feed, so the second page fails until it is mended.
            File.WriteAllText(files[80] + ".txt", "\u0001");
            // onDialog mends the caption when the program shows a dialog; 81 distinct addresses
            // show that the first page was not added twice after that.
            List<string[]> rows = List("1003", "503", () => File.WriteAllText(files[80] + ".txt", "mended"));
            Assert.Equal(81, rows.Count);
            Assert.Equal(81, rows.Select(r => r[2]).Distinct().Count());
            Assert.All(rows, r => Assert.Equal("1", r[3]));
        }

        [Fact]
        public void ChoosingEachRowInTurnShowsA144PixelPreview()
        {
            standIn.Album("1004", "504", T0, T0, T0);
            List("1004", "504");
            foreach (ListViewItem item in form.imageListView.Items)
            {
                form.previewPB.Image = null;
                Run(() => item.Selected = true);
                Assert.Equal(144, Math.Max(form.previewPB.Image.Width, form.previewPB.Image.Height));
            }
        }

        [Fact]
        public void APreviewAddressWithoutDShowsNothing()
        {
            standIn.Album("1005", "505", T0);
            List("1005", "505");
            form.imageListView.Items[0].SubItems[2].Text = form.imageListView.Items[0].SubItems[2].Text.Replace("/d/", "/x/");
            Run(() => form.imageListView.Items[0].Selected = true);
            Assert.Null(form.previewPB.Image);
        }

        [Fact]
        public void DownloadSavesPhotosAndCaptions()
        {
            string[] files = standIn.Album("1006", "506", T0, T0, T0.AddSeconds(5));
            File.WriteAllText(files[2] + ".txt", "Am Hafen");
            List("1006", "506");
            form.prefixTB.Text = "urlaub_";
            form.prefixCB.Checked = true;
            form.summaryCB.Checked = true;
            Run(form.downloadBT.PerformClick);

            string output = "C:\\output\\1006\\506\\urlaub_";
            string second = T0.ToLocalTime().ToString("yyyyMMdd_HHmmss");
            // p002 (T0+5 s) is newest and comes first. p000 and p001 share T0, so p001, fetched
            // second, gets _2, and its image/jpeg type gives .jpeg.
            string[] names = { T0.AddSeconds(5).ToLocalTime().ToString("yyyyMMdd_HHmmss") + ".png", second + "_2.jpeg", second + ".png" };
            foreach (string name in names)
                Assert.True(File.Exists(output + name), output + name);
            Assert.Equal(names.Select(n => "urlaub_" + n), form.downloadListView.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
            Assert.Equal("Am Hafen", File.ReadAllText("C:\\output\\1006\\506\\Posts\\urlaub_" + names[0].Replace(".png", ".txt")));
        }

        [Fact]
        public void ADownloadListsPhotosThatFailWithTheirErrorAndGoesOn()
        {
            string[] files = standIn.Album("1007", "507", T0, T0.AddSeconds(1), T0.AddSeconds(2), T0.AddSeconds(3));
            List("1007", "507");
            File.WriteAllText(files[3], "no photo");
            File.WriteAllText(files[2], "no photo");
            File.Delete(files[1]);
            Run(form.downloadBT.PerformClick);

            string saved = T0.ToLocalTime().ToString("yyyyMMdd_HHmmss") + ".png";
            Assert.Equal(new[] { "C:\\output\\1007\\507\\" + saved }, Directory.GetFiles(".", "C:*507*").Select(Path.GetFileName));
            string[] shown = form.downloadListView.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray();
            Assert.Equal(4, shown.Length);
            Assert.Contains("(404)", shown[2]);
            Assert.Equal(saved, shown[3]);
        }
    }
}
