/*
 * Connects the form's buttons and list selection to background jobs on one shared worker, and
 * moves the worker's results into the controls. startJob copies each option control's current
 * value into worker.uiElements on the UI thread. It then runs the chosen job on a new thread and
 * passes the form as the thread's argument. The Update methods and renInfoLB each take at most one
 * item from one of the worker's queues and show it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AlbumDownloader
{
    public partial class MainForm : Form
    {
        // Read by getPreview: the address of the photo to preview.
        public String previewUrlHolder;
        // The thread of the job that was started last.
        internal Thread jobThread;
        /// <summary>
        /// A single worker serves every job, so each startJob call replaces the option values held
        /// in the same uiElements.
        /// </summary>
        WorkerThread worker = new WorkerThread();

        public MainForm()
        {
            InitializeComponent();
        }

        private void startJob(ParameterizedThreadStart job)
        {
            worker.uiElements.dateFromChecked = dateFromCB.Checked;
            worker.uiElements.dateTillChecked = dateTillCB.Checked;
            worker.uiElements.numChecked = numCB.Checked;
            worker.uiElements.prefixChecked = prefixCB.Checked;
            worker.uiElements.summaryChecked = summaryCB.Checked;
            worker.uiElements.dateFrom = dateFromDTP.Value;
            worker.uiElements.dateTill = dateTillDTP.Value;
            worker.uiElements.num = (int)numNUD.Value;
            worker.uiElements.prefix = prefixTB.Text;
            // jobThread is replaced on every call; the tests wait on it to learn when the job has
            // ended.
            jobThread = new Thread(job);
            jobThread.Start(this);
        }

        private void listBT_Click(object sender, EventArgs e)
        {
            startJob(worker.getImagelistWorker);
        }

        private void downloadBT_Click(object sender, EventArgs e)
        {
            startJob(worker.getDownloadWorker);
        }

        private void imageListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (imageListView.SelectedItems.Count == 0)
                return;
            // SubItems[2] is the Address column, the third of imageListView's columns.
            previewUrlHolder = imageListView.SelectedItems[0].SubItems[2].Text;
            startJob(worker.getPreview);
        }

        public void ClearImageListView()
        {
            imageListView.Items.Clear();
        }

        public void UpdateImageListView()
        {
            string[] row;
            // _listViewQueue also feeds UpdateDownloadListView, so a row goes to whichever of the
            // two lists dequeues it first.
            if (worker._listViewQueue.TryDequeue(out row))
                imageListView.Items.Add(new ListViewItem(row));
        }

        public void afterworkDownIL()
        {
            infoLB.Text = "Listed " + imageListView.Items.Count + " photos.";
        }

        public void UpdateAlbumInfo()
        {
            string[] info;
            // info holds the author, user id and album id, in that order.
            if (worker._albumInfoQueue.TryDequeue(out info))
                albumInfoLB.Text = "Author: " + info[0] + "   User id: " + info[1] + "   Album id: " + info[2];
        }

        public void renInfoLB()
        {
            int state;
            if (!worker._infoLBQueue.TryDequeue(out state))
                return;
            // Any other state value leaves infoLB unchanged.
            if (state == 1)
                infoLB.Text = "Listing the album...";
            else if (state == -1)
                infoLB.Text = "Listing failed, trying again...";
            else if (state == -2)
                infoLB.Text = "Listing failed.";
        }

        public void UpdatePreviewPB()
        {
            Image img;
            if (worker._previewPBQueue.TryDequeue(out img))
                previewPB.Image = img;
        }

        public void UpdateDownloadListView()
        {
            string[] row;
            if (worker._listViewQueue.TryDequeue(out row))
                downloadListView.Items.Add(new ListViewItem(row));
        }
    }
}
